/*
 * Scores how many consecutive numbers appear among its arguments. Each argument is truncated to
 * int, duplicates are removed and the distinct values are sorted. Those values are joined into a
 * digit string and matched against fixed patterns, longest first, returning 4, 3, 2 or 1 for the
 * first tier that matches. Some patterns count only when Public.fenlei is not "pk10". If no
 * pattern matches, a loop counts neighbouring values that differ by 1 or 9.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using taltanor.CP.app;
namespace taltanor.DataEngine
{
    ///// <summary>
    ///// 连号函数
    ///// 接收多个参数
    ///// 以数字的绝对值差值为参考值，连号个数为相邻数字的差值绝对值为1的数字个数
    ///// </summary>
    internal class NumberLianhaoFunction : NumberFunction
    {
        private NumberFunction[] _functions;

        public override string Name
        {
            get { return "连号"; }
        }

        /// <summary>
        /// 为了初始化
        /// </summary>
        public NumberLianhaoFunction()
        {
        }

        protected NumberLianhaoFunction(NumberFunction[] args)
        {
            _functions = args;
        }

        protected override NumberFunction NewInstance(NumberFunction[] args)
        {
            // At least two arguments are required.
            if (args.Length < 2)
            {
                throw new DataEngineException(this.Name + " 参数错误");
            }
            return new NumberLianhaoFunction(args);
        }

        protected override float ComputeData()
        {
            // 去重排序后判断相邻

            SortedSet<int> iN = new SortedSet<int>();
            List<int> cN = new List<int>();
            foreach (var item in _functions)
            {
                // The SortedSet drops duplicates and keeps the values in ascending order, so 3, 1,
                // 2, 2 becomes {1, 2, 3}.
                iN.Add((int)item.GetData());
                cN.Add((int)item.GetData());
            }
            {
                int? lastNum = null;
                int lhNum = 0;
                cN = iN.ToList();
                cN.Sort();
                // Values are joined with no separator, so 10 adds the two characters "10". That is
                // why patterns such as "678910" and "8910" exist.
                string cn = string.Join("", cN);

                // The tiers are checked from the highest down and the first match returns. For {1,
                // 2, 3} the string "123" fails the five- and four-number patterns and matches
                // "123", so the result is 2.
                if (cn.Contains("01234") || cn.Contains("12345") || cn.Contains("01239") || cn.Contains("01289") || cn.Contains("01789") || cn.Contains("06789") || cn.Contains("23456") || cn.Contains("34567") || cn.Contains("45678") || cn.Contains("56789") || cn.Contains("678910"))
                {
                    return 4;//五连号
                }
                if (cn.Contains("0123") || cn.Contains("1234") || cn.Contains("2345") || cn.Contains("3456") || cn.Contains("4567") || cn.Contains("5678") || cn.Contains("6789") || cn.Contains("0789") || cn.Contains("0129") || cn.Contains("0189") || (cn.Contains("012") && cn.Contains("9")) || (cn.Contains("789") && cn.Contains("0")) || (cn.Contains("89") && cn.Contains("01")))
                {
                    return 3;//四连号
                }
                if ((cn.Contains("012") && Public.fenlei != "pk10") || cn.Contains("123") || cn.Contains("234") || cn.Contains("345") || cn.Contains("456") || cn.Contains("567") || cn.Contains("678") || cn.Contains("789") || (cn.Contains("890") && Public.fenlei != "pk10") || (cn.Contains("019") && Public.fenlei != "pk10") || (cn.Contains("01") && cn.Contains("9") && Public.fenlei != "pk10") || cn.Contains("8910") || (cn.Contains("89") && cn.Contains("0") && Public.fenlei != "pk10"))
                {
                    return 2;//三连号
                }
                if ((cn.Contains("01") && Public.fenlei != "pk10") || cn.Contains("12") || cn.Contains("23") || cn.Contains("34") || cn.Contains("45") || cn.Contains("56") || cn.Contains("78") || cn.Contains("89") || (cn.Contains("09") && Public.fenlei != "pk10") || cn.Contains("019") || cn.Contains("910") || (cn.Contains("0") && cn.Contains("9") && Public.fenlei != "pk10"))
                {
                    return 1;//二连号
                }

                // Reached only when no pattern matched. It walks the sorted distinct values and
                // counts each neighbouring pair whose difference is 1 or 9.
                for (int i = 0; i < iN.Count; i++)
                {
                    if (lastNum != null)
                    {
                        if (Math.Abs(iN.ElementAt(i) - lastNum.Value) == 1 || Math.Abs(iN.ElementAt(i) - lastNum.Value) == 9)
                        {
                            lhNum++;
                        }
                    }
                    lastNum = iN.ElementAt(i);
                }
                return lhNum;
            }
        }

        /// <summary>
        /// Resets every argument so the next row recomputes them.
        /// </summary>
        protected override void InnerResteData()
        {
            foreach (var item in _functions)
            {
                item.ResetData();
            }
        }

        /// <summary>
        /// This function has no string value.
        /// </summary>
        protected override string ComputeDataStr()
        {
            throw new System.NotSupportedException();
        }
    }
}
