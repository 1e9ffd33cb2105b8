/*
 * Norm function 二奇偶 for two or more arguments: ComputeData writes 1 for each odd value and 2 for
 * each even one, then maps the pattern to a code. ComputeDataStr gives the same pattern as 奇/偶
 * text.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 二奇偶
    /// 奇数记为"1"，偶数记为"2"，前两个参数 奇奇→1，奇偶→2，偶奇→3，偶偶→4
    /// </summary>
    internal class NumberParityFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "二奇偶"; }
        }

        public NumberParityFunction()
            : base()
        {

        }

        protected NumberParityFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberParityFunction(args);
        }

        protected override float ComputeData()
        {
            string errorlog = "";
            foreach (NumberFunction function in _functions)
            {
                // Any value whose remainder by 2 is not exactly 1, such as NaN or 1.5, counts as
                // even here.
                if (function.GetData() % 2 == 1)
                    errorlog += "1";
                else
                    errorlog += "2";
            }
            // The whole pattern string is compared, so with two arguments 3,4 gives 12 and code 2.
            // Any pattern other than 11, 12 or 21 yields 4.
            if (errorlog == "11")
                return 1;
            if (errorlog == "12")
                return 2;
            if (errorlog == "21")
                return 3;
            return 4;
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
            string result = "";
            foreach (NumberFunction item in _functions)
            {
                // For example, 3,4 gives 奇偶.
                result += item.GetData() % 2 == 1 ? "奇" : "偶";
            }
            return result;
        }
    }
}
