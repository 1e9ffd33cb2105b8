/*
 * Puts each child result into one of three bands and maps the band pair of two children to a code
 * from 0 to 8. Reset reaches every child, and ComputeDataStr gives a separate text split.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 大中小
    /// </summary>
    internal class NumberSizeMoreFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "大中小"; }
        }

        public NumberSizeMoreFunction()
            : base()
        {

        }

        protected NumberSizeMoreFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberSizeMoreFunction(args);
        }

        protected override float ComputeData()
        {
            var functions = _functions;
            string errorlog = "";
            // Values above 6 add "1", values above 2 and below 7 add "2", and values below 3 add
            // "3". So 2.5 adds "2" and 6.5 adds "1". NaN matches no branch and adds nothing, which
            // shortens the string.
            foreach (NumberFunction function in functions)
            {
                var value = function.GetData();
                if (value > 6)
                    errorlog += "1";
                else if (value > 2 && value < 7)
                    errorlog += "2";
                else if (value < 3)
                    errorlog += "3";
            }
            // For example, 8, 4 gives "12" and so 1; 4, 8 gives "21" and 4; 1, 9 gives "31" and 8.
            if (errorlog == "11")
                return 0;
            if (errorlog == "12")
                return 1;
            if (errorlog == "13")
                return 2;
            if (errorlog == "22")
                return 3;
            if (errorlog == "21")
                return 4;
            if (errorlog == "23")
                return 5;
            if (errorlog == "33")
                return 6;
            if (errorlog == "32")
                return 7;
            if (errorlog == "31")
                return 8;
            // Any other string, such as one from three children or one cut short by a NaN, ends
            // here with 4.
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
                // A value above 0 writes "大" and anything else writes "小", so 3, 0 gives "大小".
                result += item.GetData() > 0 ? "大" : "小";
            }
            return result;
        }
    }
}
