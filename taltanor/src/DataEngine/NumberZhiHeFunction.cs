/*
 * Classifies the value of one child function as 1 or 0 by whether its whole part has a divisor,
 * with NaN and zero also mapping to 1; NewInstance requires exactly one argument.
 */
using System;

namespace taltanor.DataEngine
{
    public class NumberZhiHeFunction : NumberFunction
    {
        private NumberFunction _function;

        public NumberZhiHeFunction() { }

        protected NumberZhiHeFunction(NumberFunction[] functions)
        {
            _function = functions[0];
        }

        protected override float ComputeData()
        {
            float v = _function.GetData();
            if (float.IsNaN(v))
            {
                return 1;
            }
            else if (v == 0)
            {
                return 1;
            }
            else
            {
                // The fraction is dropped after Math.Abs, and then 2 through num-1 are tried as
                // divisors. So 9 gives 1 (divisible by 3), -7 gives 0, and 1, 2 or 0.5 give 0
                // because the loop finds no divisor.
                int num = (int)Math.Abs(v);
                for (int i = 2; i < num; i++)
                {
                    if (num % i == 0)
                    {
                        return 1;
                    }
                }

                return 0;
            }
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 1)
            {
                throw new DataEngineException(Name + " 参数错误");
            }

            return new NumberZhiHeFunction(args);
        }

        public override string Name
        {
            get { return "质合"; }
        }

        protected override void InnerResteData()
        {
            _function.ResetData();
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
