/*
 * Sums the results of two or more child expressions. NewInstance enforces the minimum count, reset
 * reaches every child, and text output is not supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 相加
    /// </summary>
    internal class NumberAdditionFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "相加"; }
        }

        public NumberAdditionFunction()
            : base()
        {

        }

        protected NumberAdditionFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberAdditionFunction(args);
        }

        protected override float ComputeData()
        {
            // Starts from 0 and adds the children in argument order, so 1, 2, 4 gives 7. A single
            // NaN child makes the whole sum NaN, e.g. 1, NaN, 2 gives NaN.
            float result = 0;
            foreach (NumberFunction item in _functions)
            {
                result += item.GetData();
            }
            return result;
        }

        protected override void InnerResteData()
        {
            foreach (NumberFunction function in _functions)
            {
                function.ResetData();
            }
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
