/*
 * Divides the first child's result by each following child in turn. The result is NaN when any
 * divisor is zero. Reset reaches every child, and text output is not supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 相除
    /// </summary>
    internal class NumberDivisionFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "相除"; }
        }

        public NumberDivisionFunction()
            : base()
        {

        }

        protected NumberDivisionFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberDivisionFunction(args);
        }

        protected override float ComputeData()
        {
            // For example, 12, 3, 2 gives 12 / 3 = 4 and then 4 / 2 = 2.
            float result = _functions[0].GetData();

            for (int i = 1; i < _functions.Length; i++)
            {
                float data = _functions[i].GetData();
                // A zero divisor returns NaN at once instead of infinity, and later divisors are
                // not evaluated. A NaN divisor passes this check and turns the result into NaN
                // through the division.
                if (data == 0)
                {
                    return float.NaN;
                }

                result = result / data;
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
