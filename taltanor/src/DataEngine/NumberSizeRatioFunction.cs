/*
 * Adds the results of two or more children in order, under the name "大小比". Reset reaches every
 * child, and text output is not supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 大小比
    /// </summary>
    internal class NumberSizeRatioFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get
            {
                return "大小比";
            }
        }


        public NumberSizeRatioFunction()
            : base()
        {

        }

        protected NumberSizeRatioFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberSizeRatioFunction(args);
        }

        protected override float ComputeData()
        {
            // For example, children 1, 1, 0 give 2. A NaN child makes the sum NaN.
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
