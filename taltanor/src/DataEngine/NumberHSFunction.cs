/*
 * Sums the decimal digits of the integer part of its single argument, so 12.7 gives 1 + 2 = 3.
 */
namespace taltanor.DataEngine
{
    ///// <summary>
    ///// 合数函数
    ///// 接收1个参数
    ///// 返回参数值各位数字之和
    ///// 如：参数值为12，则X=3
    ///// </summary>
    internal class NumberHSFunction : NumberFunction
    {
        private NumberFunction _function;

        public override string Name
        {
            get { return "合数"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberHSFunction()
        {
        }

        /// <summary>
        /// Keeps the single argument. NewInstance has already checked that there is exactly one.
        /// </summary>
        protected NumberHSFunction(NumberFunction[] args)
        {
            _function = args[0];
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 1)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            } return new NumberHSFunction(args);
        }

        protected override float ComputeData()
        {
            // The value is truncated to int before its digits are read. For -12,
            // char.GetNumericValue('-') is -1, so the result is -1 + 1 + 2 = 2.
            string cc = ((int)_function.GetData()).ToString();
            int result = 0;
            foreach (var item in cc)
            {
                result += (int)char.GetNumericValue(item);
            }
            return result;
        }

        /// <summary>
        /// Resets only the argument. This node's own _data is cleared by ResetData.
        /// </summary>
        protected override void InnerResteData()
        {
            _function.ResetData();
        }

        protected override string ComputeDataStr()
        {
            // This function has no string value.
            throw new System.NotSupportedException();
        }
    }
}
