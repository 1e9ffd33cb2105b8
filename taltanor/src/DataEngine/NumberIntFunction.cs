/*
 * Truncates its single argument toward zero, so 9.2679 gives 9 and -9.7 gives -9. NaN is passed
 * through unchanged.
 */
namespace taltanor.DataEngine
{
    ///// <summary>
    ///// 取整函数
    ///// 直接截取开奖号码的整数位
    ///// 如果开奖号码为9.2679，则X=9
    ///// </summary>
    internal class NumberIntFunction : NumberFunction
    {
        private NumberFunction _function;

        public override string Name
        {
            get { return "取整"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberIntFunction()
        {
        }

        /// <summary>
        /// Keeps the single argument. NewInstance has already checked that there is exactly one.
        /// </summary>
        protected NumberIntFunction(NumberFunction[] args)
        {
            _function = args[0];
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length != 1)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberIntFunction(args);
        }

        protected override float ComputeData()
        {
            float d = _function.GetData();
            // NaN is returned as is rather than cast to int, so an undefined result stays
            // undefined.
            if (float.IsNaN(d))
            {
                return d;
            }
            else
            {
                return (int)d;
            }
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
