/*
 * Folds its child functions left to right. NewInstance creates a configured instance holding the
 * arguments, ComputeData reads each child through GetData into a running result, and
 * InnerResteData passes the reset down to every child. The parameterless constructor leaves
 * _functions null, so only instances from NewInstance can compute or reset.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// Subtracts each later argument from the first, wrapping at 10 instead of going negative.
    /// </summary>
    class NumberSubtractionFunction : NumberFunction
    {
        NumberFunction[] _functions;

        public override string Name
        {
            get { return "相减"; }
        }

        public NumberSubtractionFunction() { }

        protected NumberSubtractionFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }

            return new NumberSubtractionFunction(args);
        }


        /// <summary>
        /// For 3 minus 7 the result is 10 - 7 + 3 = 6; for 7 minus 3 it is 4. Wrap happens per
        /// step.
        /// </summary>
        protected override float ComputeData()
        {
            float result = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                float data = _functions[i].GetData();
                // The test is strictly greater, so equal values give 0, not 10. A NaN on either
                // side fails this test, and the subtraction below then makes the result NaN.
                if (data > result)
                {
                    // Each step uses the already wrapped value: for 3,7,8 the first step gives 6,
                    // then 10 - 8 + 6 = 8.
                    result = 10 - data + result;
                }
                else
                {
                    result -= data;
                }
            }

            return result;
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
