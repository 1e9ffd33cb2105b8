/*
 * Returns its first child's result unchanged. NewInstance applies no argument-count check,
 * ComputeData reads only the first child, and reset reaches every child.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 取值
    /// </summary>
    internal class NumberValueFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "取值"; }
        }

        public NumberValueFunction()
            : base()
        {

        }

        protected NumberValueFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            return new NumberValueFunction(args);
        }

        protected override float ComputeData()
        {
            // Any further children are not evaluated here; they are only reset.
            return this._functions[0].GetData();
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
