/*
 * Adds the results of two or more children in order, computing the same sum as
 * NumberAdditionFunction under the name "质合比". Reset reaches every child, and text output is not
 * supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 质合比
    /// </summary>
    internal class NumberQualityRatioFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get
            {
                return "质合比";
            }
        }


        public NumberQualityRatioFunction()
            : base()
        {

        }

        protected NumberQualityRatioFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberQualityRatioFunction(args);
        }

        protected override float ComputeData()
        {
            // For example, children 1, 0, 1 give 2. A NaN child makes the sum NaN.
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
