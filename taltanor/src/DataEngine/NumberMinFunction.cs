/*
 * Returns the smallest of two or more arguments.
 */
namespace taltanor.DataEngine
{
    //////<summary>
    /////// 最小值函数
    ////// 多参数比较，返回参数中的最小值数
    ///// </summary>
    internal class NumberMinFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "最小值"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberMinFunction()
        {
        }

        protected NumberMinFunction(NumberFunction[] args)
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
            return new NumberMinFunction(args);
        }

        protected override float ComputeData()
        {
            // Starts from float.MaxValue. NaN arguments never compare as smaller, so they are
            // skipped, and if every argument is NaN the result is float.MaxValue.
            float min = float.MaxValue;
            foreach (var item in _functions)
            {
                float data = item.GetData();
                min = (data < min ? data : min);
            }
            return min;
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
