/*
 * Stands in for a repeated subexpression by reading another node's cached value instead of
 * evaluating a second copy. The parser creates it when a canonical key is already in the node map.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 映射函数 - 会自动初始化
    /// 它的父类函数对象只会被自动初始化一次，并自动完成子对象的状态更新
    /// </summary>
    internal class NumberMapFunction : NumberFunction
    {
        private NumberFunction _function;

        public override string Name
        {
            get
            {
                return "映射";
            }
        }

        public NumberMapFunction(NumberFunction arg)
        {
            _function = arg;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            throw new System.Exception("映射函数不支持此方法调用");
        }

        /// <summary>
        /// If the target has not been computed in this row, its Data is NaN and it is computed now;
        /// otherwise its stored value is reused. A target whose real result is NaN is therefore
        /// recomputed on each read.
        /// </summary>
        protected override float ComputeData()
        {
            if (float.IsNaN(_function.Data))
            {
                return _function.GetData();
            }
            else
            {
                return _function.Data;
            }
        }

        /// <summary>
        /// Left empty on purpose so the target is reset only through its owning node and not again
        /// through each mapping node.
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
