/*
 * Norm function 二质合 for two or more arguments: IsPrime classes each value, ComputeData turns the
 * resulting pattern into a code from 1 to 4, and ComputeDataStr spells the pattern as 质/合 text.
 */
using System;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 二质合
    /// 质数记为"1"，合数记为"2"（与"质合"相同：0 和无数据算合数，1 算质数），
    /// 前两个参数 质质→1，质合→2，合质→3，合合→4
    /// </summary>
    internal class NumberQualitativelyFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "二质合"; }
        }

        public NumberQualitativelyFunction()
            : base()
        {

        }

        protected NumberQualitativelyFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberQualitativelyFunction(args);
        }

        /// <summary>
        /// 是否质数
        /// </summary>
        private static bool IsPrime(float v)
        {
            // NaN and 0 count as composite. Otherwise the absolute value is truncated to an int
            // and tried against divisors from 2 up to num-1. So 1 and 2 pass with no divisor
            // tried, 9 fails at 3, and -7 counts as 7 and is prime.
            if (float.IsNaN(v) || v == 0)
            {
                return false;
            }
            int num = (int)Math.Abs(v);
            for (int i = 2; i < num; i++)
            {
                if (num % i == 0)
                {
                    return false;
                }
            }
            return true;
        }

        protected override float ComputeData()
        {
            string errorlog = "";
            foreach (NumberFunction function in _functions)
            {
                if (IsPrime(function.GetData()))
                    errorlog += "1";
                else
                    errorlog += "2";
            }
            // Two arguments 3,4 give pattern 12 and code 2. Any pattern not equal to 11, 12 or 21,
            // including every longer one, returns 4.
            if (errorlog == "11")
                return 1;
            if (errorlog == "12")
                return 2;
            if (errorlog == "21")
                return 3;
            return 4;
        }

        protected override void InnerResteData()
        {
            foreach (NumberFunction function in _functions)
            {
                function.ResetData();
            }
        }

        protected override string ComputeDataStr()
        {
            string result = "";
            foreach (NumberFunction item in _functions)
            {
                // For example, 3,4 gives 质合.
                result += IsPrime(item.GetData()) ? "质" : "合";
            }
            return result;
        }
    }
}
