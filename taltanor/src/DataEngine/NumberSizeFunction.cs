/*
 * Classifies each child result as above 4 or not and maps the sequence of classes to a code from 1
 * to 4. ComputeDataStr renders the same split as text, one character per child. Reset reaches
 * every child.
 */
namespace taltanor.DataEngine
{
    /// <summary>
    /// 二大小
    /// </summary>
    internal class NumberSizeFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "二大小"; }
        }

        public NumberSizeFunction()
            : base()
        {

        }

        protected NumberSizeFunction(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberSizeFunction(args);
        }

        protected override float ComputeData()
        {
            var functions = _functions;
            string errorlog = "";
            // Each child adds one character: "1" for values above 4, and "2" for 4 and below, NaN
            // included, since NaN > 4 is false.
            foreach (NumberFunction function in functions)
            {
                var value = function.GetData();
                if (value > 4)
                    errorlog += "1";
                else
                    errorlog += "2";
            }
            // With two children, 7, 8 gives "11" and so 1; 7, 2 gives "12" and 2; 2, 7 gives "21"
            // and 3; 2, 3 gives "22" and falls to 4. Three or more children build a longer string
            // and also end at 4.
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
                // This uses the same threshold as ComputeData, so 7, 2 gives "大小".
                result += item.GetData() > 4 ? "大" : "小";
            }
            return result;
        }
    }
}
