/*
 * Returns the spread between the largest and smallest of two or more child values. NewInstance
 * rejects fewer than two arguments, so instances it builds always set min and max from real
 * values.
 */
namespace taltanor.DataEngine
{
    class NumberSpanFunction : NumberFunction
    {
        NumberFunction[] _functions;

        public override string Name
        {
            get { return "跨度"; }
        }

        public NumberSpanFunction() { }

        protected NumberSpanFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }

            return new NumberSpanFunction(args);
        }


        protected override float ComputeData()
        {
            // Min and max start at opposite extremes, so the first value replaces both. For
            // example, 2, 7, 4 gives 7 - 2 = 5, and all-equal values give 0.
            float min = float.MaxValue;
            float max = float.MinValue;
            foreach (NumberFunction func in _functions)
            {
                float value = func.GetData();
                max = value > max ? value : max;
                min = value < min ? value : min;
            }

            return max - min;
        }

        protected override void InnerResteData()
        {
            foreach (NumberFunction func in _functions)
            {
                func.ResetData();
            }
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
