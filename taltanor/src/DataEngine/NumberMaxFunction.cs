/*
 * Returns the largest of two or more arguments.
 */
namespace taltanor.DataEngine
{
    //////<summary>
    /////// 最大值函数
    ////// 接收多个参数，返回所有参数中的最大值
    ////// </summary>
    internal class NumberMaxFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "最大值"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberMaxFunction()
        {
        }

        protected NumberMaxFunction(NumberFunction[] args)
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
            return new NumberMaxFunction(args);
        }

        protected override float ComputeData()
        {
            // Starts from float.MinValue, the most negative finite float. Any comparison with NaN
            // is false, so NaN arguments are skipped, and if every argument is NaN the result is
            // float.MinValue.
            float max = float.MinValue;
            foreach (var item in _functions)
            {
                float data = item.GetData();
                max = (data > max ? data : max);
            }
            return max;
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
