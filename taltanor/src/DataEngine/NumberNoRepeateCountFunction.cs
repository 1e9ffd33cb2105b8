/*
 * Counts how many distinct values appear among two or more arguments, so 3, 3, 5 gives 2.
 */
using System.Collections.Generic;

namespace taltanor.DataEngine
{
    ////<summary>
    /////// 不重复数个函数
    ////// 多参数，计算多参数中不重复的参数个数
    /// </summary>
    internal class NumberNoRepeateCountFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "不同数"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberNoRepeateCountFunction()
        {
        }

        protected NumberNoRepeateCountFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // At least two arguments are required.
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberNoRepeateCountFunction(args);
        }

        protected override float ComputeData()
        {
            List<float> items = new List<float>();
            foreach (var item in _functions)
            {
                float temp = item.GetData();
                // List.Contains compares with float.Equals, which treats NaN as equal to NaN, so
                // several NaN arguments count as one value. Each check scans the list, so the cost
                // grows with the square of the argument count.
                if (!items.Contains(temp))
                {
                    items.Add(temp);
                }
            }
            return items.Count;
        }

        /// <summary>
        /// Resets every argument so the next row recomputes them.
        /// </summary>
        protected override void InnerResteData()
        {
            foreach (var item in _functions)
            {
                item.ResetData();
            }
        }

        /// <summary>
        /// This function has no string value.
        /// </summary>
        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
