/*
 * Returns the fixed float given at construction. It has no children, so reset does nothing, and
 * NewInstance throws because this function is not built from arguments.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 数值
    /// </summary>
    internal class NumberConstFunction : NumberFunction
    {
        private float _numberData;

        public override string Name
        {
            get { return "数值"; }
        }

        public NumberConstFunction(float data)
        {
            _numberData = data;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            throw new DataEngineException("数值函数不支持此方法！");
        }

        protected override float ComputeData()
        {
            return _numberData;
        }

        /// <summary>
        /// Nothing to reset, since the stored value never changes.
        /// </summary>
        protected override void InnerResteData()
        {

        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
