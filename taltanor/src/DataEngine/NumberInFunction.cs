/*
 * Returns 1 when the first argument matches any later argument and 0 otherwise, checking the later
 * arguments in order and stopping at the first match. What counts as a match depends on the
 * default string form of the first value: a form starting with "99999", a six-character form
 * starting with "44", or a seven-character form starting with "55" each get a digit-based test.
 * Any other value uses plain equality.
 */
using taltanor.CP.app;
namespace taltanor.DataEngine
{
    //////<summary>
    /////// 在…中，只要一个等于返回1
    ////// 接收2个以上参数
    /////// 参数1=参数2 或者 参数1=参数3 或者 参数1=参数4 或 ... 或者 参数1=参数n 返回 1
    /////// 如果参数1<>参数2 并 参数1<>参数3 并 参数1<>参数4 并 ... 参数1<>参数n  返回 0
    ////// </summary>
    internal class NumberInFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "在"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberInFunction()
        {
        }

        protected NumberInFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // At least one value to compare against is required.
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberInFunction(args);
        }

        protected override float ComputeData()
        {
            float left = _functions[0].GetData();
            for (int i = 1; i < _functions.Length; i++)
            {
                bool bl = false;
                // Trace with 999993: the string is longer than five characters and starts with
                // "99999", so the text from index 4, "93", is searched for the right value's
                // string. A right value of 3 or 9 returns 1.
                if (left.ToString().Length > 5 && left.ToString().Substring(0, 5) == "99999")
                {
                    if (left != 99999)
                    {
                        string yy = left.ToString();
                        bl = yy.Substring(4, yy.Length - 4).Contains(_functions[i].GetData().ToString());
                    }
                }
                else if (left.ToString().Length == 6 && left.ToString().Substring(0, 2) == "44")
                {
                    float right0 = _functions[i].GetData();
                    string pay = left.ToString().Substring(2, (left.ToString().Length - 2));
                    float left0 = System.Convert.ToInt32(pay.Substring(0, 1));
                    float left1 = System.Convert.ToInt32(pay.Substring(1, 1));
                    float left2 = System.Convert.ToInt32(pay.Substring(2, 1));
                    float left3 = System.Convert.ToInt32(pay.Substring(3, 1));

                    if ((left1 == right0 && left0 != right0 && left3 != right0) || (left2 == right0 && left0 != right0 && left3 != right0))
                    {
                        return 1;
                    }
                }
                else if (left.ToString().Length == 7 && left.ToString().Substring(0, 2) == "55")
                {
                    float right0 = _functions[i].GetData();
                    string pay = left.ToString().Substring(2, (left.ToString().Length - 2));
                    float left0 = System.Convert.ToInt32(pay.Substring(0, 1));
                    float left1 = System.Convert.ToInt32(pay.Substring(1, 1));
                    float left2 = System.Convert.ToInt32(pay.Substring(2, 1));
                    float left3 = System.Convert.ToInt32(pay.Substring(3, 1));
                    float left4 = System.Convert.ToInt32(pay.Substring(4, 1));
                    if ((left1 == right0 && left0 != right0 && left4 != right0) || (left2 == right0 && left0 != right0 && left4 != right0) || (left3 == right0 && left0 != right0 && left4 != right0))
                    {
                        return 1;
                    }
                }
                else
                {
                    // Plain equality. A NaN on either side never matches.
                    bl = left == _functions[i].GetData();
                }
                if (bl)
                {
                    return 1;
                }
            }
            return 0;
        }

        protected override void InnerResteData()
        {
            foreach (var item in _functions)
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
