/*
 * Logical or over two or more child number functions, returning 1 or 0. NewInstance checks the
 * argument count and builds a configured instance through the protected constructor. ComputeData
 * evaluates the children in order and stops at the first positive one.
 */
namespace taltanor.DataEngine
{
    class NumberOrFunction : NumberFunction
    {
        NumberFunction[] _functions;

        public override string Name
        {
            get { return "或"; }
        }

        public NumberOrFunction() { }

        protected NumberOrFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }

            return new NumberOrFunction(args);
        }


        protected override float ComputeData()
        {
            for (int i = 0; i < _functions.Length; i++)
            {
                // Only values above 0 count as true, so 0, negatives and NaN count as false. For
                // example, children 0, -2, 3 give 1, and any children after the 3 are not
                // evaluated.
                if (_functions[i].GetData() > 0)
                {
                    return 1;
                }
            }

            return 0;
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
