/*
 * Multiplies two or more arguments from left to right, so 2, 3, 4 gives 24.
 */
namespace taltanor.DataEngine
{
    //////<summary>
    /////// 相乘函数
    ////// 支持N个参数
    ////// 参数1 * 参数2 * 参数3 *...* 参数n = 结果
    ////// </summary>
    internal class NumberMultiplicationFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "相乘"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberMultiplicationFunction()
        {
        }

        protected NumberMultiplicationFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // At least two factors are required.
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberMultiplicationFunction(args);
        }

        protected override float ComputeData()
        {
            // Starts from the first argument rather than 1, so every argument is multiplied in
            // exactly once. A NaN argument makes the product NaN.
            float result = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                result *=  _functions[i].GetData();
            }
            return result;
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
