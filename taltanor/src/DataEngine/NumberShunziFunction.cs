/*
 * Counts how many neighbouring pairs among two or more child values rise by exactly 1, in argument
 * order; NewInstance rejects fewer than two arguments.
 */
namespace taltanor.DataEngine
{
    class NumberShunziFunction : NumberFunction
    {
        NumberFunction[] _functions;

        public override string Name
        {
            get { return "顺子"; }
        }

        public NumberShunziFunction() { }

        protected NumberShunziFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }

            return new NumberShunziFunction(args);
        }


        protected override float ComputeData()
        {
            float? last = null;
            int count = 0;
            foreach (NumberFunction func in _functions)
            {
                float value = func.GetData();

                // Only the step from the previous child to this one is checked, using exact float
                // equality. So 3,4,5 gives 2, 5,4,3 gives 0, and 1,2,7,8 gives 2, because separate
                // runs still add up.
                if (last != null && value - last.Value == 1)
                {
                    count++;
                }

                last = value;
            }

            return count;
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
