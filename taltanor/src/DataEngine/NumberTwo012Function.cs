/*
 * Puts each child result into one of three digit groups based on its decimal text. It then maps
 * the sequence of groups for two or three children to a code from 0 to 26. Reset reaches every
 * child, and text output is not supported.
 */
using System;
using System.Linq;

namespace taltanor.DataEngine
{
    /// <summary>
    /// 二星012
    /// </summary>
    public class NumberTwo012Function : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "二星012"; }
        }

        public NumberTwo012Function()
            : base()
        {

        }

        protected NumberTwo012Function(NumberFunction[] args)
        {
            this._functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            if (args.Length < 2)
            {
                throw new DataEngineException(Name + " 参数错误");
            }
            return new NumberTwo012Function(args);
        }

        protected override float ComputeData()
        {
            var functions = _functions;
            string errorlog = "";
            foreach (NumberFunction function in functions)
            {
                var value = function.GetData();
                // A value matches when its ToString text occurs inside the group string. So 3 adds
                // "1", 4 adds "2" and 5 adds "3". The text "10" is not inside "147", so 10 is
                // tested separately and joins the "2" group. A value whose text matches no group,
                // e.g. 4.5, adds nothing.
                if ("0369".Contains(value.ToString()))
                    errorlog += "1";
                else if ("147".Contains(value.ToString()) || value == 10)
                    errorlog += "2";
                else if ("258".Contains(value.ToString()))
                    errorlog += "3";
            }
            // Three-character strings follow one rule, (first−1)×9 + (second−1)×3 + (third−1),
            // with each character from 1 to 3. For example, 0, 9, 5 gives "113" and so 2, and
            // "232" gives 9 + 6 + 1 = 16. Two-character strings use their own order: "11" 0, "12"
            // 1, "13" 2, "22" 3, "21" 4, "23" 5, "33" 6, "31" 7, "32" 8.
            if (errorlog == "11" || errorlog == "111")
                return 0;
            if (errorlog == "12" || errorlog == "112")
                return 1;
            if (errorlog == "13" || errorlog == "113")
                return 2;
            if (errorlog == "22" || errorlog == "121")
                return 3;
            if (errorlog == "21" || errorlog == "122")
                return 4;
            if (errorlog == "23" || errorlog == "123")
                return 5;
            if (errorlog == "33" || errorlog == "131")
                return 6;
            if (errorlog == "31" || errorlog == "132")
                return 7;
            if (errorlog == "32" || errorlog == "133")
                return 8;
            // Strings that begin with "2" or "3" have three characters here and continue the same
            // formula from 9 up to 26.
            if (errorlog == "211")
                return 9;
            if (errorlog == "212")
                return 10;
            if (errorlog == "213")
                return 11;
            if (errorlog == "221")
                return 12;
            if (errorlog == "222")
                return 13;
            if (errorlog == "223")
                return 14;
            if (errorlog == "231")
                return 15;
            if (errorlog == "232")
                return 16;
            if (errorlog == "233")
                return 17;
            if (errorlog == "311")
                return 18;
            if (errorlog == "312")
                return 19;
            if (errorlog == "313")
                return 20;
            if (errorlog == "321")
                return 21;
            if (errorlog == "322")
                return 22;
            if (errorlog == "323")
                return 23;
            if (errorlog == "331")
                return 24;
            if (errorlog == "332")
                return 25;
            if (errorlog == "333")
                return 26;
            // Any other string gives 4, for example one from four children or one left short
            // because a value fell in no group.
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
            throw new System.NotSupportedException();
        }
    }
}
