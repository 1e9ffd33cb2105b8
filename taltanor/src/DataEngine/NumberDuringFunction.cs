/*
 * Tests whether the first child's value lies within the inclusive range set by the second and
 * third children, and returns 1 or 0. Reset reaches all three children.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 范围
    /// </summary>
    internal class NumberDuringFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "范围"; }
        }

        public NumberDuringFunction()
            : base()
        {

        }

        protected NumberDuringFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // Exactly three arguments are required: the value, the minimum and the maximum.
            if (args.Length != 3)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberDuringFunction(args);
        }

        protected override float ComputeData()
        {
            float value = _functions[0].GetData();
            float min = this._functions[1].GetData();
            float max = this._functions[2].GetData();

            // Both ends are inclusive, so 5 within 5..9 gives 1 and 10 gives 0. If min is above
            // max, or any of the three is NaN, the comparisons fail and the result is 0.
            return (value >= min && value <= max) ? 1 : 0;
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
