/*
 * Builds a pick set of value combinations for a group of norms. It takes the normalized value
 * vectors of the most recent draws, tops them up with enumerated combinations when history runs
 * short, and then keeps only combinations that share a value with the hot numbers of the last six
 * draws. LoadXml must run before use, since it sets the pick type, the combination rules and the
 * maximum count. GetNormValue lazily calls Init to compile one function per norm and build the
 * per-norm ranges in _dataMap; GetDMSM, GetRD and CheckDMSMCorrection all evaluate draws through
 * it. GetGroupExpression and CheckDMSMCorrection read the List<int[]> that GetDMSM stores in
 * ActualValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.DataEngine;

namespace taltanor.CP.app
{
    /// <summary>
    /// 回追热胆大底小区间的扩展计划
    /// 实现思路就是用以前的数据（很近的历史）来作为定码的数据
    /// </summary>
    public class Extend_HZRDDXPlan : NotifyPropertyChangedBase, IDataPlan
    {
        /// <summary>
        /// Group name LoadXml assigns when the config has no Group attribute.
        /// </summary>
        public const string DEFAULT_GROUPNAME = "回追热胆大底系列";
        private List<PlanParameter> _parameters = new List<PlanParameter>();
        /// <summary>
        /// Parameter set GetDMSM falls back to when it is passed null.
        /// </summary>
        private PlanParameter _curParameterCopy;

        public bool IsCustomPlan { get { return true; } }

        public bool CanScreenDataDuring { get { return false; } }

        public List<int> DataDuring { get; set; }

        public Dictionary<int, string> SourceDataDuring { get; private set; }

        public int Index { get; set; }
        public string Name { get; private set; }
        public string Group { get; private set; }

        public string Placeholder { get; private set; }

        public string Description { get; set; }

        public List<PlanParameter> Parameters
        {
            get { return _parameters; }
        }

        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
            // Only a different reference raises the change notification; assigning the same object
            // again does nothing.
            set
            {
                if (_curParameterCopy == value)
                {
                    return;
                }
                _curParameterCopy = value;
                RaisePropertyChanged("CurParameterCopy");
            }
        }

        public List<LotteryDataNorm> Norms { get; private set; }

        public DMSMType DSType { get; private set; }
        public int MaxDMSMCount { get; private set; }
        public int MinDMSMCount { get; private set; }
        public int DefaultDSCount { get; private set; }

        public int DefaultCycle { get; private set; }

        public bool IsDiff { get; private set; }

        public bool IsAscending { get; private set; }

        /// <summary>
        /// Copies the norms and multiplies their range sizes into _allZuhe, e.g. two norms of 0..9
        /// give 10 * 10 = 100; each range size is truncated to int, and MinDMSMCount is fixed at 1.
        /// </summary>
        public Extend_HZRDDXPlan(IEnumerable<LotteryDataNorm> norms)
        {
            this.Norms = new List<LotteryDataNorm>(norms);
            int allZuhe = 1;
            foreach (var norm in norms)
            {
                allZuhe *= (int)(norm.MaxValue - norm.MinValue + 1);
            }
            this._allZuhe = allZuhe;
            MinDMSMCount = 1;
        }

        /// <summary>
        /// Reads the plan settings from attributes; a null element leaves every setting unchanged,
        /// and Convert throws on text that is not a valid number or boolean.
        /// </summary>
        public void LoadXml(XElement config)
        {
            if (config == null)
            {
                return;
            }
            XAttribute attribute = config.Attribute("DSType");
            if (attribute != null)
            {
                DSType = (DMSMType)Convert.ToInt32(attribute.Value);
            }


            attribute = config.Attribute("Name");
            if (attribute != null)
            {
                Name = attribute.Value;
            }

            attribute = config.Attribute("Placeholder");
            Placeholder = attribute != null ? attribute.Value : null;

            attribute = config.Attribute("Group");
            this.Group = attribute != null ? attribute.Value : DEFAULT_GROUPNAME;


            attribute = config.Attribute("Description");
            if (attribute != null)
            {
                Description = attribute.Value;
            }

            attribute = config.Attribute("DefaultCycle");
            // DefaultCycle falls back to 3 and Index to int.MaxValue when the attributes are
            // missing.
            DefaultCycle = attribute != null ? Convert.ToInt32(attribute.Value) : 3;

            attribute = config.Attribute("Index");
            Index = attribute != null ? Convert.ToInt32(attribute.Value) : int.MaxValue;


            attribute = config.Attribute("IsDiff");
            IsDiff = attribute != null && Convert.ToBoolean(attribute.Value);

            attribute = config.Attribute("IsAscending");
            IsAscending = attribute != null && Convert.ToBoolean(attribute.Value);

            // Ascending plans get no derived maximum here, so a missing MaxDMSMCount attribute
            // throws for them.
            attribute = config.Attribute("MaxDMSMCount");
            if (IsAscending && attribute == null)
            {
                throw new Exception("递增型的单选计划配置需要指定最大定码个数！");
            }
            if (attribute != null)
            {
                MaxDMSMCount = Convert.ToInt32(attribute.Value);
            }
            else
            {
                // Each position i allows i fewer choices, counting combinations of distinct
                // values: two norms of 0..9 with empty FN give 10 * 9 = 90, so MaxDMSMCount
                // becomes 89.
                if (IsDiff)//和尾计划
                {
                    double daxiaozhuheCount = 1;
                    for (int i = 0; i < Norms.Count; i++)
                    {
                        LotteryDataNorm norm = Norms[i];
                        daxiaozhuheCount *= (norm.MaxValue - norm.MinValue - norm.FN.Count + 1 - i);
                    }
                    MaxDMSMCount = (int)(daxiaozhuheCount - 1);//最多定码的个数就是组合总数－1
                }
                else
                {
                    // Counts combinations of allowed values per position: one norm of 0..9 with
                    // two entries in FN gives 8, so MaxDMSMCount becomes 7.
                    int daxiaozhuheCount = 1;
                    foreach (var norm in Norms)
                    {
                        daxiaozhuheCount *= (int)(norm.MaxValue - norm.MinValue - norm.FN.Count + 1);
                    }
                    MaxDMSMCount = daxiaozhuheCount - 1;//最多定码的个数就是组合总数－1
                }
            }

            attribute = config.Attribute("DefaultDSCount");
            // Without the attribute the default is a third of the combination total plus one,
            // capped at 10: MaxDMSMCount 7 gives 8 / 3 + 1 = 3, while 89 gives 31, which is capped
            // to 10.
            DefaultDSCount = attribute != null ? Convert.ToInt32(attribute.Value) : Math.Min(10, (MaxDMSMCount + 1) / 3 + 1);
        }
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// 获取热胆
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private List<int> GetRD(LotteryData data)
        {
            //取最近6期的数
            LotteryData c = data;

            // Counts how often each normalized value occurs; every position of every draw adds to
            // the same counter, so a value seen in two positions of one draw counts twice.
            Dictionary<int, int> dic = new Dictionary<int, int>();
            // Walks the current draw and its five predecessors, or as many as the data holds.
            for (var i = 1; i < 7 && c != null; i++)
            {
                foreach (var sz in GetNormValue(c))
                {
                    if (dic.ContainsKey(sz))
                    {
                        dic[sz]++;
                    }
                    else
                    {
                        dic.Add(sz, 1);
                    }
                }
                c = c.PrevData;
            }
            // Orders values by count, most frequent first, and keeps at most five; because
            // OrderByDescending is stable, tied values keep the order the dictionary yields them
            // in.
            var rd = dic.OrderByDescending(x => x.Value).Select(y => y.Key).ToList();
            if (rd.Count > 5)
                rd = rd.Take(5).ToList();
            return rd;
        }
        /// <summary>
        /// 获取定码集合
        /// </summary>
        /// <param name="data">定码开始起始的数据</param>
        /// <param name="planParameter">计划参数</param>
        /// <returns></returns>
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            // A null parameter falls back to CurParameterCopy, which must then be set.
            if (planParameter == null)
                planParameter = this.CurParameterCopy;

            LotteryData c = data;
            // Collects at most DMSMCount combinations, newest draw first; the history walk ends
            // when enough are found or there is no earlier draw.
            List<int[]> s = new List<int[]>(planParameter.DMSMCount);
            //记录哪些位置的数已经添加过
            List<int> alreadyExsit = new List<int>();
            while (c != null && s.Count < planParameter.DMSMCount)
            {
                var p = GetNormValue(c);
                int key2 = 0;
                // key2 is the vector's mixed-radix index over the per-norm ranges, used to spot
                // duplicates: with two norms of 0..9, [3, 7] gives 3 * 10 + 7 = 37. _dataMap is
                // available here because GetNormValue above has run Init.
                for (int i = 0; i < Norms.Count; i++)//获取每一个归一化值在对应的映射列表的位置
                {
                    int n = 1;
                    for (int m = Norms.Count - 1; m > i; m--)
                    {
                        n *= _dataMap[m].Count;
                    }
                    int realIndex = _dataMap[i].IndexOf(p[i]);
                    key2 += realIndex * n;
                }
                // Vectors that break the plan rules are skipped, and a vector repeated in older
                // draws is taken only once.
                if (CheckInnerData(p) && !alreadyExsit.Contains(key2))
                {
                    alreadyExsit.Add(key2);
                    s.Add(p);
                }
                c = c.PrevData;
            }

            List<int> liReset = null;
            // When history yields too few combinations, liReset starts an odometer at every norm's
            // MinValue to enumerate candidates in lexicographic order.
            if (s.Count < planParameter.DMSMCount)
            {
                liReset = new List<int>();
                for (int i = 0; i < Norms.Count; i++)
                {
                    liReset.Add((int)Norms[i].MinValue);
                }
            }
            // Candidates pass the same rule check and duplicate keys as the history pass, so
            // combinations already taken from history are not added again.
            while (s.Count < planParameter.DMSMCount)
            {
                int[] p = new int[Norms.Count];
                int key2 = 0;
                for (int i = 0; i < Norms.Count; i++)
                {
                    p[i] = liReset[i];
                    int n = 1;
                    for (int m = Norms.Count - 1; m > i; m--)
                    {
                        n *= _dataMap[m].Count;
                    }
                    int realIndex = _dataMap[i].IndexOf(p[i]);
                    key2 += realIndex * n;
                }
                if (CheckInnerData(p) && !alreadyExsit.Contains(key2))
                {
                    alreadyExsit.Add(key2);
                    s.Add(p);
                }
                //准备下一次
                int reset = 1;
                for (int i = Norms.Count - 1; i >= 0; i--)
                {
                    if (liReset[i] < Norms[i].MaxValue)
                    {
                        liReset[i]++;
                        reset = 1;
                        break;
                    }
                    liReset[i] = (int)Norms[i].MinValue;
                    reset = 0;
                }
                // reset stays 0 only after every position has wrapped past its MaxValue, and the
                // method then throws.
                if (reset == 0)
                {
                    throw new Exception("扩展大底计划异常！");
                }
            }

            //然后根据热胆排除掉
            var rd = GetRD(data);
            // Drops every combination that shares no value with the hot numbers from GetRD, so
            // fewer than DMSMCount may remain; iterating a copy lets items be removed from s
            // inside the loop.
            foreach (var item in s.ToList())
            {
                bool flag = true;
                foreach (int i in item)
                {
                    if (rd.Contains(i))
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    s.Remove(item);
                }
            }
            DMSMObject ret = new DMSMObject();
            ret.ValueList = new List<string>();
            // Orders combinations by their joined number strings, using the digit count of the
            // largest MaxValue as the width.
            s = s.OrderBy(x => x.ToSplitNumberString((int)Norms.Max(y => y.MaxValue).ToString().Length, ",")).ToList();
            List<string> liQunFaString = new List<string>(s.Count);
            for (int i = 0; i < s.Count; i++)
            {
                liQunFaString.Add("");
            }
            // maxLen picks the formatting: when every MaxValue has one digit numbers are written
            // bare, otherwise zero-padded with a D format, e.g. 7 with maxLen 2 becomes 07.
            int maxLen = (int)Norms.Max(x => x.MaxValue).ToString().Length;
            if (maxLen == 1)
            {
                // Each combination's text is built by appending its values norm by norm with no
                // separator, a Map entry replacing the number's text; ValueList is filled norm
                // first, so [[1, 2], [3, 4]] gives ValueList 1, 3, 2, 4 and PresentString "12 34".
                for (var j = 0; j < Norms.Count; j++)
                {
                    var map = Norms[j].Map;
                    for (int i = 0; i < s.Count; i++)
                    {
                        string value = s[i][j].ToString();
                        if (map != null)
                        {
                            map.TryGetValue((float)s[i][j], out value);
                        }
                        liQunFaString[i] += (value);
                        ret.ValueList.Add(value);
                    }
                }
                ret.ActualValue = s;
                ret.PresentString = liQunFaString.ToSplitString(" ");
                ret.QunFaString = ret.PresentString;
            }
            else
            {
                // Same as the branch above, except each number is zero-padded to maxLen digits
                // before the Map lookup.
                string format = "D" + maxLen.ToString();
                for (var j = 0; j < Norms.Count; j++)
                {
                    var map = Norms[j].Map;
                    for (int i = 0; i < s.Count; i++)
                    {
                        string value = s[i][j].ToString(format);
                        if (map != null)
                        {
                            map.TryGetValue((float)s[i][j], out value);
                        }
                        liQunFaString[i] += (value);
                        ret.ValueList.Add(value);
                    }
                }
                ret.ActualValue = s;
                ret.PresentString = liQunFaString.ToSplitString(" ");
                ret.QunFaString = ret.PresentString;
            }
            return ret;
        }

        /// <summary>
        /// Decodes a mixed-radix index into a value vector, the inverse of key2 in GetDMSM: with
        /// two norms of 0..9, 37 gives n = 10 for the first position, so it takes _dataMap[0][3] =
        /// 3, and the remainder 7 gives the second.
        /// </summary>
        private bool CheckInnerData(int nIndex)
        {
            int index = nIndex;
            int[] sz = new int[Norms.Count];
            for (int j = 0; j < Norms.Count; j++)
            {
                int n = 1;
                for (int m = Norms.Count - 1; m > j; m--)
                {
                    n *= _dataMap[m].Count;
                }
                sz[j] = _dataMap[j][index / n];
                index %= n;
            }
            return CheckInnerData(sz);
        }
        /// <summary>
        /// 检查固定数据是否匹配对应的规则
        /// </summary>
        /// <param name="numberItem"></param>
        /// <returns></returns>
        private bool CheckInnerData(int[] numberItem)
        {
            // The rules are exclusive: an ascending plan needs strictly increasing values, e.g.
            // [1, 3, 5] passes and [1, 1, 5] fails, and no other check applies to it.
            if (IsAscending)
            {
                for (int i = 0; i < numberItem.Length; i++)
                {
                    if (i != 0 && numberItem[i] <= numberItem[i - 1])
                        return false;
                }
                return true;
            }
            // Diff plans reject a value repeated in any two positions; all other plans reject a
            // value listed in that position's FN.
            if (IsDiff)
            {
                List<int> hezhiList = new List<int>();
                for (int i = 0; i < numberItem.Length; i++)
                {
                    int heZhi = numberItem[i];
                    if (hezhiList.Contains(heZhi))
                    {
                        return false;
                    }
                    hezhiList.Add(heZhi);
                }
            }
            else
            {
                for (int i = 0; i < numberItem.Length; i++)
                {
                    if (Norms[i].FN.Contains(numberItem[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 检查定码是否命中
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dmsm"></param>
        /// <returns></returns>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            // Evaluates the draw's value vector and looks for an exact position-by-position match
            // among the stored combinations, stopping at the first match.
            var value = GetNormValue(data);
            ObjectResult ret = new ObjectResult(0, null);
            var actual = dmsm.ActualValue as List<int[]>;
            int exsit = 0;
            foreach (var lo in actual)
            {
                if (exsit == 1)
                {
                    break;
                }
                int ce = 1;
                for (int i = 0; i < lo.Length; i++)
                {
                    if (lo[i] != value[i])
                    {
                        ce = -1;
                        break;
                    }
                }
                if (ce == 1)
                {
                    exsit = 1;
                }
            }
            // A DM plan scores int.MaxValue on a match and 0 otherwise; every other type, such as
            // SM, inverts that.
            if (this.DSType == DMSMType.DM)
            {
                ret.Result = exsit == 1 ? int.MaxValue : 0;
            }
            else
            {
                ret.Result = exsit == 1 ? 0 : int.MaxValue;
            }
            // Data gets the draw's raw numbers, space-separated at the lottery's number width when
            // that width exceeds one, otherwise joined with no separator.
            if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
                ret.Data = data.Data.Select(x => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            else
                ret.Data = data.Data.ToSplitString("");
            return ret;
        }
        /// <summary>
        /// 获取计划表达式
        /// </summary>
        /// <param name="dmsm"></param>
        /// <returns></returns>
        public string GetGroupExpression(DMSMObject dmsm)
        {
            // Each combination becomes 并 over 等于(norm name, value) terms, several combinations are
            // wrapped in 或, and SM plans are negated with 不; norms A and B with [[1, 2], [3, 4]]
            // give 或(并(等于(A,1),等于(B,2)),并(等于(A,3),等于(B,4))).
            var actual = dmsm.ActualValue as List<int[]>;
            StringBuilder sb = new StringBuilder();
            if (actual.Count > 1)
            {
                sb.Append("或(");
            }
            for (var j = 0; j < actual.Count; j++)
            {
                sb.Append("并(");
                for (var i = 0; i < Norms.Count; i++)
                {
                    sb.Append("等于(").Append(Norms[i].Name).Append(",").Append(actual[j][i]).Append("),");
                }
                // Drops the comma after the last 等于 term; the removal after the loop drops the one
                // after the last 并 group.
                sb.Remove(sb.Length - 1, 1);
                sb.Append(")");
                sb.Append(",");
            }
            sb.Remove(sb.Length - 1, 1);
            if (actual.Count > 1)
            {
                sb.Append(")");
            }
            if (DSType == DMSMType.SM)
            {
                sb.Insert(0, "不(");
                sb.Append(")");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取方案的包含计划的数量
        /// </summary>
        public int getFunctionCount()
        {
            // Reads the per-norm function array, so Init must already have run through
            // GetNormValue.
            return _functions.Length;
        }

        private DataVariable[] _dataVaribles;
        private NumberFunction[] _functions;
        /// <summary>
        /// _dataMap holds, per norm, the integers from MinValue to MaxValue; list positions act as
        /// the digits of key2 and of the index decoder.
        /// </summary>
        private List<List<int>> _dataMap;

        /// <summary>
        /// Compiles one function per norm over a shared set of basic variables and builds _dataMap;
        /// GetNormValue calls it the first time it finds no functions.
        /// </summary>
        private void Init()
        {
            _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            Dictionary<string, NumberFunction> injectionFn = new Dictionary<string, NumberFunction>();
            _functions = new NumberFunction[Norms.Count];
            for (int i = 0; i < Norms.Count; ++i)
            {
                _functions[i] = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]), _dataVaribles, null, injectionFn);
            }
            _dataMap = new List<List<int>>(Norms.Count);
            for (int i = 0; i < Norms.Count; i++)
            {
                List<int> list = new List<int>((int)Norms[i].MaxValue - (int)Norms[i].MinValue + 1);
                for (int j = (int)Norms[i].MinValue; j <= (int)Norms[i].MaxValue; j++)
                {
                    list.Add(j);
                }
                _dataMap.Add(list);
            }
        }
        private int _allZuhe;
        /// <summary>
        /// 获取当前数据的归一化值
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private int[] GetNormValue(LotteryData data)
        {
            if (this._functions == null)
            {
                Init();
            }
            // Binds the draw's numbers to the variables by position, so data.Data needs at least
            // as many entries as there are variables.
            for (int i = 0; i < this._dataVaribles.Length; i++)
            {
                this._dataVaribles[i].Data = data.Data[i];
            }
            int[] ret = new int[Norms.Count];
            for (int i = 0; i < this._functions.Length; i++)
            {
                // A NaN result becomes the norm's MinValue, and other results are truncated to
                // int, e.g. 4.9 becomes 4.
                float val = this._functions[i].GetData();
                if (float.IsNaN(val))
                {
                    val = Norms[i].MinValue;
                }
                ret[i] = (int)val;
            }
            // Resets every function and clears the variable bindings after evaluation, so no
            // draw's data stays bound into the next call.
            foreach (var func in this._functions)
            {
                func.ResetData();
            }
            foreach (var item in this._dataVaribles)
            {
                item.Data = null;
            }
            return ret;
        }
    }

}
