/*
 * Returns 1 when every one of two or more child results equals the first, otherwise 0. Reset
 * reaches every child, and text output is not supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 等于
    /// </summary>
    internal class NumberEqualFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "等于"; }
        }


        public NumberEqualFunction()
            : base()
        {

        }

        protected NumberEqualFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberEqualFunction(args);
        }

        protected override float ComputeData()
        {
            // The first child is evaluated once and each later child is compared in order,
            // stopping at the first mismatch. For example, 2, 2, 3 gives 0 after the third. NaN
            // never equals anything, itself included, so any NaN gives 0.
            float first = this._functions[0].GetData();
            for (int i = 1; i < this._functions.Length; i++)
            {
                if (first != _functions[i].GetData())
                {
                    return 0;
                }
            }
            return 1;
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
