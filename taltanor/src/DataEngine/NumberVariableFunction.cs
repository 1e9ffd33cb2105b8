/*
 * Leaf function that reads one cell of a DataVariable's Data grid at fixed x and y indices.
 */
namespace taltanor.DataEngine
{
    class NumberVariableFunction : NumberFunction
    {
        DataVariable _varible;
        int _xIndex;
        int _yIndex;

        public override string Name
        {
            get { return "数值变量"; }
        }

        public NumberVariableFunction(DataVariable varible, int xIndex, int yIndex)
        {
            _varible = varible;
            _xIndex = xIndex;
            _yIndex = yIndex;
        }

        /// <summary>
        /// It has no arguments to combine, so it is built only through its public constructor and
        /// never through NewInstance.
        /// </summary>
        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            throw new DataEngineException("数值变量函数不支持此方法！");
        }


        protected override float ComputeData()
        {
            return _varible.Data[_xIndex, _yIndex];
        }

        /// <summary>
        /// There is nothing to reset, because it holds no child functions.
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
