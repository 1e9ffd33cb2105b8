/*
 * Applies the remainder operator from left to right across two or more arguments, so 17, 5, 2
 * gives 17 % 5 = 2 and then 2 % 2 = 0.
 */
using System;
namespace taltanor.DataEngine
{
    //////<summary>
    /////// 取模函数
    ///// 支持N个参数
    ////// 参数1 % 参数2 % ... % 参数n = 结果
    ////// </summary>
    public class NumberModularFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "取模"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberModularFunction()
        {
        }

        protected NumberModularFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // At least a dividend and one divisor are required.
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberModularFunction(args);
        }

        protected override float ComputeData()
        {
            float data = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                float div = _functions[i].GetData();
                // A zero divisor returns NaN at once, and the remaining arguments are not
                // evaluated.
                if (div == 0)
                {
                    return float.NaN;
                }
                // The float remainder keeps the sign of the dividend, so -7 % 3 is -1.
                data = data % div;
            }
            return data;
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
