/*
 * Forms a plan over several norms at once, where each chosen item is a tuple holding one value per
 * norm. GetDMSM walks back through history via PrevData, collecting distinct tuples that pass
 * CheckInnerData. When history runs short, it tops up by enumerating combinations in odometer
 * order, then sorts the tuples and renders them as text. CheckDMSMCorrection tests whether a
 * draw's tuple equals any stored one, and GetGroupExpression writes the matching expression. Init
 * builds the evaluators and per-norm value lists on the first GetNormValue call; the mixed-radix
 * tuple index used to detect duplicates depends on those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.DataEngine;


namespace taltanor.CP.app
{
    /// <summary>
    /// 扩展type系列计划，在选择基础演算法的时候，选择扩展的演算法，基础算法中只包含该算法的所有不重复数据
    /// </summary>
    public class Extend_DXPlan : NotifyPropertyChangedBase, IDataPlan
    {
        public bool IsCustomPlan
        {
            get { return true; }
        }

        public bool CanScreenDataDuring
        {
            get { return false; }
        }

        public List<int> DataDuring { get; set; }

        public Dictionary<int, string> SourceDataDuring { get; private set; }

        public int Index { get; set; }

        public string Name { get; private set; }

        public string Placeholder { get; private set; }

        public string Group { get; private set; }

        public string Description { get; set; }

        public List<PlanParameter> Parameters
        {
            get { return _parameters; }
        }

        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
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

        /// <summary>
        /// Distinct mode: a tuple may not repeat a value across norms, and each value must avoid
        /// its norm's FN.
        /// </summary>
        public bool IsDiff { get; private set; }

        /// <summary>
        /// Ascending mode: values must strictly increase from the first norm to the last.
        /// </summary>
        public bool IsAscending { get; private set; }
        private List<PlanParameter> _parameters = new List<PlanParameter>();
        private int _allZuhe;
        private PlanParameter _curParameterCopy;

        public const string DEFAULT_GROUPNAME = "历史回追大底系列";

        private DataVariable[] _dataVaribles;
        private NumberFunction[] _functions;
        private List<List<int>> _dataMap;

        public Extend_DXPlan(IEnumerable<LotteryDataNorm> norms)
        { 
            Norms = new List<LotteryDataNorm>(norms);
            int count = 1;
            foreach (var norm in norms)
            {
                // Product of the range sizes, e.g. two norms of 0..9 give 100 combinations.
                count *= (int)(norm.MaxValue - norm.MinValue + 1);
            }
            _allZuhe = count;
            MinDMSMCount = 1;
        }

        public void LoadXml(XElement config)
        {
            if (config == null)
            {
                return;
            }
            XAttribute attr = config.Attribute("DSType");
            if (attr != null)
            {
                DSType = (DMSMType)Convert.ToInt32(attr.Value);
            }
            attr = config.Attribute("Name");
            if (attr != null)
            {
                Name = attr.Value;
            }
            attr = config.Attribute("Placeholder");
            Placeholder = attr != null ? attr.Value : null;

            attr = config.Attribute("Group");
            Group = attr != null ? attr.Value : DEFAULT_GROUPNAME;


            attr = config.Attribute("Description");
            if (attr != null)
            {
                Description = attr.Value;
            }

            attr = config.Attribute("DefaultCycle");
            DefaultCycle = attr != null ? Convert.ToInt32(attr.Value) : 3;
            attr = config.Attribute("Index");
            Index = attr != null ? Convert.ToInt32(attr.Value) : Int32.MaxValue;
            attr = config.Attribute("IsDiff");
            IsDiff = attr != null && Convert.ToBoolean(attr.Value);
            attr = config.Attribute("IsAscending");
            IsAscending = attr != null && Convert.ToBoolean(attr.Value);
            attr = config.Attribute("MaxDMSMCount");
            // Ascending plans cannot derive their limit, so this attribute is mandatory for them
            // and its absence throws.
            if (IsAscending && attr == null)
            {
                throw new Exception("递增型的单选计划配置需要指定最大定码个数！");
            }
            if (attr != null)
            {
                MaxDMSMCount = Convert.ToInt32(attr.Value);
            }
            else if (IsDiff)
            {
                // In distinct mode each later norm loses one more candidate, e.g. two norms of
                // 0..9 with no FN give 10*9-1 = 89, while the plain product below gives 10*10-1 =
                // 99.
                double count = 1;
                for (int i = 0; i < Norms.Count; i++)
                {
                    LotteryDataNorm norm = Norms[i];
                    count *= (norm.MaxValue - norm.MinValue - norm.FN.Count + 1 - i);
                }
                MaxDMSMCount = (int)count - 1;
            }
            else
            {
                int count = 1;
                foreach (var norm in Norms)
                {
                    count *= (int)(norm.MaxValue - norm.MinValue - norm.FN.Count + 1);
                }
                MaxDMSMCount = count - 1;
            }
            attr = config.Attribute("DefaultDSCount");
            // Defaults to min(10, (Max+1)/3+1) with integer division: 99 gives 10, and 8 gives 4.
            DefaultDSCount = attr != null ? Convert.ToInt32(attr.Value) : Math.Min(10, (MaxDMSMCount + 1) / 3 + 1);
        }

        public override string ToString()
        {
            return Name;
        }

        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            // A null parameter falls back to CurParameterCopy, which must then be set.
            if (planParameter == null)
            {
                planParameter = CurParameterCopy;
            }
            LotteryData d = data;
            List<int[]> resultValues = new List<int[]>(planParameter.DMSMCount);

            List<int> hasValue = new List<int>();
            // Walks back from the given draw; a tuple is kept only if it passes CheckInnerData and
            // its index is new, so a repeated outcome counts once.
            while (d != null && resultValues.Count < planParameter.DMSMCount)
            {
                int[] innerValue = GetNormValue(d);
                int nIndex = 0;
                // Mixed-radix index: each position is weighted by the product of the later lists'
                // sizes, e.g. sizes 10 and 10 map tuple (3,7) to 3*10+7 = 37.
                for (int i = 0; i < Norms.Count; i++)
                {
                    int beishu = 1;
                    for (int j = Norms.Count - 1; j > i; j--)
                    {
                        beishu *= _dataMap[j].Count;
                    }
                    nIndex += _dataMap[i].IndexOf(innerValue[i]) * beishu;
                }
                if (CheckInnerData(innerValue) && !hasValue.Contains(nIndex))
                {
                    hasValue.Add(nIndex);
                    resultValues.Add(innerValue);
                }
                d = d.PrevData;
            }
            List<int> indexItem;
            // History ran short, so tuples are enumerated from all minima with the last norm
            // changing fastest, skipping invalid and already-collected ones.
            if (resultValues.Count < planParameter.DMSMCount)
            {
                
                indexItem = new List<int>();
                for (int i = 0; i < Norms.Count; i++)
                {
                    indexItem.Add((int)Norms[i].MinValue);
                }
                do
                {
                    int index = 0;
                    int[] vals = new int[Norms.Count];
                    for (int i = 0; i < Norms.Count; i++)
                    {
                        vals[i] = indexItem[i];
                        int beishu = 1;
                        for (int j = Norms.Count - 1; j > i; j--)
                        {
                            beishu *= _dataMap[j].Count;
                        }
                        index += _dataMap[i].IndexOf(vals[i]) * beishu;
                    }
                    if (CheckInnerData(vals) && !hasValue.Contains(index))
                    {
                        hasValue.Add(index);
                        resultValues.Add(vals);
                    }

                    // Increments the rightmost position still below its maximum and resets the
                    // positions after it to their minima, e.g. maxima 9,9 move (3,9) to (4,0).
                    int iCheck = 1;
                    for (int i = Norms.Count - 1; i >= 0; i--)
                    {
                        if (indexItem[i] < Norms[i].MaxValue)
                        {
                            indexItem[i]++;
                            iCheck = 1;
                            break;
                        }
                        indexItem[i] = (int)Norms[i].MinValue;
                        iCheck = 0;
                    }
                    // Wrapping past every maximum means the enumeration is exhausted, which raises
                    // an exception.
                    if (iCheck == 0)
                    {
                        throw new Exception("扩展大底计划异常！");
                    }
                } while (resultValues.Count < planParameter.DMSMCount);
            }
            DMSMObject result = new DMSMObject();
            List<string> presentStrings;
            result.ValueList = new List<string>();
            // Sorted by each tuple's text from ToSplitNumberString, using the digit count of the
            // largest MaxValue as the width.
            resultValues = resultValues.OrderBy(x => x.ToSplitNumberString(((int)Norms.Max(y => y.MaxValue)).ToString().Length, ",")).ToList();
            presentStrings = new List<string>(resultValues.Count);
            for (int i = 0; i < resultValues.Count; i++)
            {
                presentStrings.Add("");
            }
            
            // When every maximum is a single digit, values print as they are; otherwise they are
            // zero-padded to the widest maximum, e.g. max 11 renders 3 as 03.
            int strFormatLen = Norms.Max(x => x.MaxValue).ToString().Length;
            if (strFormatLen == 1)
            {
                // The outer loop runs over norms, so ValueList is norm-major (first values of all
                // tuples, then the second values). presentStrings[j] concatenates tuple j's values
                // with no separator, and the tuples are then joined by spaces, e.g. (0,3),(1,2)
                // give "03 12".
                for (int i = 0; i < Norms.Count; i++)
                {
                    Dictionary<float, string> maps = Norms[i].Map;
                    for (int j = 0; j < resultValues.Count; j++)
                    {
                        string strValue = resultValues[j][i].ToString();
                        if (maps != null)
                        {
                            // A Map entry replaces the numeric text for that value.
                            maps.TryGetValue(resultValues[j][i], out strValue);
                        }
                        presentStrings[j] += strValue;
                        result.ValueList.Add(strValue);
                    }
                }
                result.ActualValue = resultValues;
                result.PresentString = presentStrings.ToSplitString(" ");
                result.QunFaString = result.PresentString;
            }
            else
            {
                string format = "D" + strFormatLen;
                for (int i = 0; i < Norms.Count; i++)
                {
                    Dictionary<float, string> maps = Norms[i].Map;
                    for (int j = 0; j < resultValues.Count; j++)
                    {
                        string strValue = resultValues[j][i].ToString(format);
                        if (maps != null)
                        {
                            maps.TryGetValue(resultValues[j][i], out strValue);
                        }
                        presentStrings[j] += strValue;
                        result.ValueList.Add(strValue);
                    }
                }
                result.ActualValue = resultValues;
                result.PresentString = presentStrings.ToSplitString(" ");
                result.QunFaString = result.PresentString;
            }

            return result;
        }

        /// <summary>
        /// Inverse of the mixed-radix index: dividing by each position's weight recovers the list
        /// offset, e.g. 37 with sizes 10,10 gives offsets 3 and 7; it needs _dataMap from Init.
        /// </summary>
        private bool CheckInnerData(int nIndex)
        {
            int index = nIndex;
            int[] numberItem = new int[Norms.Count];
            for (int i = 0; i < Norms.Count; i++)
            {
                int beishu = 1;
                for (int j = Norms.Count - 1; j > i; j--)
                {
                    beishu *= _dataMap[j].Count;
                }
                numberItem[i] = _dataMap[i][index / beishu];
                index = index % beishu;
            }
            return CheckInnerData(numberItem);
        }

        private bool CheckInnerData(int[] numberItem)
        {
            // Ascending mode accepts any strictly increasing tuple and checks nothing else.
            if (IsAscending)
            {
                for (int i = 0; i < numberItem.Length; i++)
                {
                    if (i == 0)
                    {
                        continue;
                    }
                    if (numberItem[i] <= numberItem[i - 1])
                    {
                        return false;
                    }
                }
                return true;
            }
            // Distinct mode checks for repeats and FN membership.
            if (IsDiff)
            {
                List<int> diffCheck = new List<int>();
                for (int i = 0; i < numberItem.Length; i++)
                {
                    int num = numberItem[i];
                    if (diffCheck.Contains(num) || Norms[i].FN.Contains(num))
                    {
                        return false;
                    }
                    diffCheck.Add(num);
                }
                return true;
            }
            else
            {
                // Default mode rejects a tuple only when a value appears in its own norm's FN.
                for (int i = 0; i < numberItem.Length; i++)
                {
                    if (Norms[i].FN.Contains(numberItem[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// A hit means the draw's tuple equals a stored tuple at every position. DS returns
        /// int.MaxValue on a hit, other types return int.MaxValue on a miss, and 0 otherwise.
        /// </summary>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            int[] inner = GetNormValue(data);

            ObjectResult result = new ObjectResult(0, null, null, null);
            var dataList = dmsm.ActualValue as List<int[]>;
            int flag = 0;
            foreach (int[] item in dataList)
            {
                // Once a match is found, the next iteration ends the scan.
                if (flag == 1)
                {
                    break;
                }
                int check = 1;
                for (int i = 0; i < item.Length; i++)
                {
                    if (item[i] != inner[i])
                    {
                        check = -1;
                        break;
                    }
                }
                if (check == 1)
                {
                    flag = 1;
                }
                
            }
            if (DSType == DMSMType.DS)
            {
                result.Result = flag == 1 ? int.MaxValue : 0;
            }
            else
            {
                result.Result = flag == 1 ? 0 : int.MaxValue;
            }

            if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
            {
                result.Data = data.Data.Select(x => (float)x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            }
            else
            {
                result.Data = data.Data.ToSplitString("");
            }
            return result;
        }

        /// <summary>
        /// Each tuple becomes 并 of per-norm 等于 tests, and tuples are combined with 或 only when
        /// there are several. SM wraps the whole in 不. E.g. one tuple (3,7) over norms A and B
        /// gives 并(等于(A,3),等于(B,7)).
        /// </summary>
        public string GetGroupExpression(DMSMObject dmsm)
        {
            var dataList = dmsm.ActualValue as List<int[]>;
            StringBuilder builder = new StringBuilder();
            if (dataList.Count > 1)
            {
                builder.Append("或(");
            }
            for (int i = 0; i < dataList.Count; i++)
            {
                builder.Append("并(");
                for (int j = 0; j < Norms.Count; j++)
                {
                    builder
                        .Append("等于(")
                        .Append(Norms[j].Name)
                        .Append(",")
                        .Append(dataList[i][j])
                        .Append("),");
                }
                // Removes the comma after the tuple's last 等于 clause; the Remove after the loop
                // drops the comma after the last tuple.
                builder.Remove(builder.Length - 1, 1);
                builder.Append(")");
                builder.Append(",");
            }
            builder.Remove(builder.Length - 1, 1);
            if (dataList.Count > 1)
            {
                builder.Append(")");
            }
            if (DSType == DMSMType.SM)
            {
                builder.Insert(0, "不(");
                builder.Append(")");
            }
            return builder.ToString();
        }

        /// <summary>
        /// 获取方案的包含计划的数量
        /// </summary>
        public int getFunctionCount()
        {
            // Equals the number of norms once Init has created one function per norm.
            return _functions.Length;
        }

        private void Init()
        {
            _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            // A single cache is shared by every CreateFunction call for this plan, and all
            // functions read the same variable array.
            Dictionary<string, NumberFunction> fnCache = new Dictionary<string, NumberFunction>();
            _functions = new NumberFunction[Norms.Count];
            for (int i = 0; i < Norms.Count; i++)
            {
                _functions[i] = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]), _dataVaribles, null, fnCache);
            }

            // Each norm's list holds every integer from MinValue to MaxValue, so a value's offset
            // is the value minus MinValue; the list sizes are the radices of the tuple index.
            _dataMap = new List<List<int>>(Norms.Count);
            for (int i = 0; i < Norms.Count; i++)
            {
                List<int> items = new List<int>((int)Norms[i].MaxValue - (int)Norms[i].MinValue + 1);
                for (int j = (int)Norms[i].MinValue; j <= (int)Norms[i].MaxValue; j++)
                {
                    items.Add(j);
                }
                _dataMap.Add(items);
            }
        }

        /// <returns>还未修正的数值</returns>
        private int[] GetNormValue(LotteryData data)
        {
            // The first call builds the evaluators and value lists, which GetDMSM and
            // CheckInnerData then rely on.
            if (_functions == null)
            {
                Init();
            }
           

            // Draw number i is bound to variable i before any function runs, so every norm reads
            // the same draw; the functions are reset only after all have been evaluated, and the
            // bindings are then cleared.
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                _dataVaribles[i].Data = data.Data[i];
            }
            int[] result = new int[Norms.Count];
            for (int i = 0; i < _functions.Length; i++)
            {
                float n = _functions[i].GetData();
                // NaN becomes the norm's MinValue, and the cast truncates toward zero.
                if (float.IsNaN(n))
                {
                    n = Norms[i].MinValue;
                }
                result[i] = (int)n;
            }
            foreach (var info in _functions)
            {
                info.ResetData();
            }
            foreach (var dataVariable in _dataVaribles)
            {
                dataVariable.Data = null;
            }
            return result;
        }
    }
}
