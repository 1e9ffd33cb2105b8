/*
 * Counts how many adjacent pairs among two or more child results drop by exactly 1 from one value
 * to the next. Reset reaches every child, and text output is not supported.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 倒顺
    /// </summary>
    internal class NumberDaoshunFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "倒顺"; }
        }

        public NumberDaoshunFunction()
            : base()
        {

        }

        protected NumberDaoshunFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberDaoshunFunction(args);
        }

        protected override float ComputeData()
        {
            // last is null only before the first child, so the first value only seeds the
            // comparison. For example, 5, 4, 3, 7 gives 2 (from 5 to 4 and from 4 to 3), while 3,
            // 4 gives 0.
            float? last = null;
            int result = 0;
            foreach (NumberFunction item in _functions)
            {
                float data = item.GetData();
                // The difference must be exactly 1 in float arithmetic, and a pair involving NaN
                // never counts.
                if (last.HasValue && last.Value - data == 1)
                {
                    result++;
                }
                last = data;
            }
            return result;
        }

        protected override void InnerResteData()
        {
            foreach (NumberFunction item in _functions)
            {
                item.ResetData();
            }
        }

        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
