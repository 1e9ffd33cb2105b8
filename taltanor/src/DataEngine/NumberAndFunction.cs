/*
 * Acts as a logical AND over two or more child results and returns 1 when every result is
 * positive, otherwise 0. Reset reaches every child, and text output is not supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 并
    /// </summary>
    internal class NumberAndFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "并"; }
        }

        public NumberAndFunction()
            : base()
        {

        }

        protected NumberAndFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberAndFunction(args);
        }

        protected override float ComputeData()
        {
            // Children are evaluated left to right, and the first NaN or non-positive value
            // returns 0 at once, so later children are not evaluated for that row. For example, 3,
            // 0, 5 gives 0 after reading two children, while 3, 1 gives 1.
            for (int i = 0; i < _functions.Length; i++)
            {
                float result = _functions[i].GetData();

                if (float.IsNaN(result) || result <= 0)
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
