/*
 * Logical not over a single argument: a value above 0 gives 0, and zero, a negative value or NaN
 * gives 1.
 */
namespace taltanor.DataEngine
{
    ///// <summary>
    ///// 不函数
    ///// 接收一个参数
    ///// 如果参数值大于0则返回0，否则返回1
    ///// </summary>
    internal class NumberNotFunction : NumberFunction
    {
        private NumberFunction _function;

        public override string Name
        {
            get { return "不"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberNotFunction()
        {
        }

        /// <summary>
        /// Keeps the single argument. NewInstance has already checked that there is exactly one.
        /// </summary>
        protected NumberNotFunction(NumberFunction[] args)
        {
            _function = args[0];
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 1)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberNotFunction(args);
        }

        protected override float ComputeData()
        {
            // A comparison with NaN is false, so a NaN argument gives 1, the same as zero.
            return _function.GetData() > 0 ? 0 : 1;
        }

        protected override void InnerResteData()
        {
            _function.ResetData();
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
