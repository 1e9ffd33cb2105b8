/*
 * Norm function 组选 taking two or more arguments: ComputeData sorts their values in ascending order
 * and joins them as decimal digits, so argument order does not affect the result.
 */
using System.Collections.Generic;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 组选
    /// 不计顺序的号码：参数从小到大排列后依次作为各位数字，如 3,1,2 为 123
    /// </summary>
    internal class NumberGroupFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "组选"; }
        }

        public NumberGroupFunction()
            : base()
        {

        }

        protected NumberGroupFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberGroupFunction(args);
        }

        protected override float ComputeData()
        {
            List<float> values = new List<float>();
            foreach (NumberFunction function in _functions)
            {
                values.Add(function.GetData());
            }
            // Sorting makes 3,1,2 and 2,3,1 both give 123. Repeated values stay, so 2,1,2 gives
            // 122.
            values.Sort();
            float result = 0;
            foreach (float value in values)
            {
                // Each value shifts the running total one decimal place: 1, then 12, then 123.
                result = result * 10 + value;
            }
            return result;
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
            throw new System.NotSupportedException();
        }
    }
}
