/*
 * Serves as the base for plans over a single lottery norm. A derived class supplies the default
 * group and builds the chosen value list in GetDMSM. This class reads its settings from an XML
 * element, derives value-count limits from the norm's range, scores a stored list against a draw,
 * and renders the list as a filter expression. When NumberIndexs is configured, both scoring and
 * the expression test raw draw positions; otherwise the draw is reduced to one norm value through
 * GetNormValue. The fallback DefaultDSCount in LoadXml uses whatever MaxDMSMCount holds at that
 * moment, which is the constructor's value or one set through DataDuring.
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
    public abstract class Extend_BasicPlan : NotifyPropertyChangedBase, IDataPlan
    {
        private PlanParameter _curParameterCopy;
        public abstract string DefaultGroup { get; }

        public abstract DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter);

        public bool IsCustomPlan
        {
            get { return true; }
        }

        public virtual bool CanScreenDataDuring
        {
            // True only when the norm spans more than two integer values, e.g. Min 0, Max 1 gives
            // false and Min 0, Max 2 gives true.
            get { return Norm.MaxValue - Norm.MinValue > 1; }
        }

        public List<int> DataDuring
        {
            get { return _dataDuring; }
            // A null list restores the constructor's limit (range width minus the FN count);
            // otherwise the limit is one less than the list size, so 8 allowed values give
            // MaxDMSMCount 7.
            set
            {
                _dataDuring = value;
                if (_dataDuring == null)
                {
                    MaxDMSMCount = (int)Norm.MaxValue - (int)Norm.MinValue - Norm.FN.Count;
                }
                else
                {
                    MaxDMSMCount = _dataDuring.Count - 1;
                }
            }
        }

        public Dictionary<int, string> SourceDataDuring
        {
            get
            {
                // Built on the first read and cached, so later reads return the same dictionary.
                if (_sourceDataDuring == null)
                {
                    _sourceDataDuring = new Dictionary<int, string>();
                    // The zero-pad width is the digit count of MaxValue as text, e.g. MaxValue 27
                    // gives format D2, and 5 shows as 05.
                    string format = "D" + Norm.MaxValue.ToString().Length;
                    if (Norm.Map == null)
                    {
                        for (int i = (int)Norm.MinValue; i <= Norm.MaxValue; i++)
                        {
                            _sourceDataDuring.Add(i, i.ToString(format));
                        }
                    }
                    else
                    {
                        for (int i = (int)Norm.MinValue; i <= Norm.MaxValue; i++)
                        {
                            string mapString;
                            // A Map entry replaces the padded number for that value; values
                            // without an entry keep the padded form.
                            if (Norm.Map.TryGetValue(i, out mapString))
                            {
                                _sourceDataDuring.Add(i, mapString);
                            }
                            else
                            {
                                _sourceDataDuring.Add(i, i.ToString(format));
                            }
                        }
                    }
                }
                return _sourceDataDuring;
            }
        }

        public int Index { get; set; }

        public string Name { get; private set; }

        public string Group { get; private set; }

        public string Placeholder { get; private set; }

        public string Description { get; private set; }

        public List<PlanParameter> Parameters
        {
            get { return _parameters; }
        }

        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
            // Change notification fires only when a different reference is assigned.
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

        public LotteryDataNorm Norm { get; private set; }

        public DMSMType DSType { get; private set; }

        public int MaxDMSMCount { get; private set; }

        public int MinDMSMCount { get; private set; }

        public int DefaultDSCount { get; private set; }

        public int DefaultCycle { get; private set; }

        public List<int> NumberIndexs { get; set; }

        public int StandardCount { get; private set; }

        public bool ShowRightCount { get; private set; }

        private List<PlanParameter> _parameters = new List<PlanParameter>();

        private DataVariable[] _dataVaribles;
        private NumberFunction _function;
        private Dictionary<int, string> _sourceDataDuring;
        private List<int> _dataDuring;

        public Extend_BasicPlan(LotteryDataNorm norm)
        {
            Norm = norm;

            // The initial limit is the range width minus the FN count, e.g. Min 0, Max 9 with two
            // FN values gives 7; the DataDuring setter recomputes it.
            MaxDMSMCount = (int)Norm.MaxValue - (int)Norm.MinValue - Norm.FN.Count;
            MinDMSMCount = 1;
        }

        public virtual void LoadXml(XElement config)
        {
            if (config == null)
            {
                return;
            }
            XAttribute attr = config.Attribute("DSType");
            if (attr != null)
            {
                // The attribute is an integer cast to DMSMType; non-numeric text makes
                // Convert.ToInt32 throw.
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
            // Without the attribute, the group comes from the derived class's DefaultGroup.
            Group = attr != null ? attr.Value : DefaultGroup;


            attr = config.Attribute("Description");
            if (attr != null)
            {
                Description = attr.Value;
            }

            attr = config.Attribute("DefaultDSCount");

            if (attr != null)
            {
                DefaultDSCount = Convert.ToInt32(attr.Value);

            }
            else
            {
                    // Without the attribute, the default depends on the current MaxDMSMCount:
                    // below 3 it is 1, otherwise min(10, (Max+1)/2)+1 with integer division, so 9
                    // gives 6 and 30 gives 11.
                    if (MaxDMSMCount < 3)
                    {
                        DefaultDSCount = 1;
                    }
                    else
                    {
                        DefaultDSCount = Math.Min(10, (MaxDMSMCount + 1) / 2) + 1;
                    }
            }

            attr = config.Attribute("DefaultCycle");
            DefaultCycle = attr != null ? Convert.ToInt32(attr.Value) : 3;
            attr = config.Attribute("Index");
            // A missing Index becomes int.MaxValue.
            Index = attr != null ? Convert.ToInt32(attr.Value) : int.MaxValue;

            attr = config.Attribute("NumberIndexs");
            if (attr != null)
            {
                // Comma-separated positions into the draw's Data array, e.g. "0,2,4"; empty
                // entries are dropped, and any non-integer entry throws.
                NumberIndexs = attr.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList();
            }
            else
            {
                NumberIndexs = new List<int>();
            }

            attr = config.Attribute("StandardCount");
            // For DS plans, StandardCount defaults to 1 and also becomes the minimum list size.
            // For other plans it defaults to the number of configured positions, or is fixed at 1
            // when none are configured, ignoring the attribute, and the minimum stays 1.
            if (DSType == DMSMType.DS)
            {
                StandardCount = attr != null ? Convert.ToInt32(attr.Value) : 1;
                MinDMSMCount = StandardCount;
            }
            else
            {
                if (NumberIndexs.Count != 0)
                {
                    StandardCount = attr != null ? Convert.ToInt32(attr.Value) : NumberIndexs.Count;
                }
                else
                {
                    StandardCount = 1;

                }
                MinDMSMCount = 1;
            }
            attr = config.Attribute("ShowRightCount");
            // Convert.ToBoolean accepts only "True" or "False" text, in any case; anything else
            // throws.
            ShowRightCount = attr != null && Convert.ToBoolean(attr.Value);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Scores one draw against a stored list that must be a List&lt;int&gt;. A hit gives
        /// int.MaxValue and a miss gives 0, except with ShowRightCount, where a hit returns the
        /// number of qualifying positions. Data receives the draw's numbers as display text.
        /// </summary>
        public virtual ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
           
            ObjectResult result = new ObjectResult(0, null, null, null);
            var dataList = dmsm.ActualValue as List<int>;
            if (NumberIndexs.Count == 0)
            {
                // Without positions, the whole draw is reduced to one norm value; DS hits when the
                // list contains it, and other types hit when it does not.
                int n = GetNormValue(data);
                
                if (DSType == DMSMType.DS)
                {
                    result.Result = dataList.Contains(n) ? int.MaxValue : 0;
                }
                else
                {
                    result.Result = !dataList.Contains(n) ? int.MaxValue : 0;
                }
    
                
            }
            else
            {
                int count = 0;
                // Counting stops once StandardCount positions qualify, so only reaching the
                // threshold matters. E.g. positions {0,1,2}, values 3,5,8, list {3,8},
                // StandardCount 2: DS counts 3, skips 5, reaches 2 at 8 and returns int.MaxValue.
                if (!ShowRightCount)
                {
                    
                    if (DSType == DMSMType.DS)
                    {
                        foreach (int index in NumberIndexs)
                        {
                            if (dataList.Contains((int)data.Data[index].Value))
                            {
                                count++;
                                if (count == StandardCount)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        
                        foreach (int index in NumberIndexs)
                        {
                            if (!dataList.Contains((int)data.Data[index].Value))
                            {
                                count++;
                                if (count == StandardCount)
                                {
                                    break;
                                }
                            }
                        }

                    }
                    result.Result = count == StandardCount ? int.MaxValue : 0;
                }
                else
                {
                    // Here every position is counted, and the count itself is returned when it
                    // reaches StandardCount, e.g. 3 of 4 positions qualifying with StandardCount 2
                    // yields 3.
                    if (DSType == DMSMType.DS)
                    {
                        foreach (int index in NumberIndexs)
                        {
                            if (dataList.Contains((int)data.Data[index].Value))
                            {
                                count++;
                            }
                        }
                    }
                    else
                    {
                        foreach (int index in NumberIndexs)
                        {
                            if (!dataList.Contains((int)data.Data[index].Value))
                            {
                                count++;
                            }
                        }
                    }
                    result.Result = count >= StandardCount ? count : 0;
                }
            }
            // A NumberStringLen above 1 formats each number with that width and a space separator;
            // otherwise the values are joined with no separator.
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
        /// Mirrors CheckDMSMCorrection as text: each configured number name gets a 在 or 不在 test
        /// against the list. The tests are combined with 或 when one DS hit suffices, with 并 when
        /// every position must miss, and otherwise as 大等于(相加(...),StandardCount). E.g. names A and
        /// B with DS and StandardCount 1 give 或(在(A,&lt;list&gt;),在(B,&lt;list&gt;)).
        /// </summary>
        public virtual string GetGroupExpression(DMSMObject dmsm)
        {
            var dataList = dmsm.ActualValue as List<int>;
            if (NumberIndexs.Count != 0)
            {
                StringBuilder sb = new StringBuilder();
                if (DSType == DMSMType.DS)
                {
                    if (StandardCount == 1)
                    {
                        sb.Append("或(");
                        foreach (int index in NumberIndexs)
                        {
                            sb.Append("在(");
                            sb.Append(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                            sb.Append(",");
                            sb.Append(dataList.ToSplitString(","));
                            sb.Append(")");
                            sb.Append(",");
                        }
                        // Drops the trailing comma after the last clause; this branch always has
                        // at least one position.
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(")");
                    }
                    else
                    {
                        sb.Append("大等于(");
                        sb.Append("相加(");
                        foreach (int index in NumberIndexs)
                        {
                            sb.Append("在(");
                            sb.Append(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                            sb.Append(",");
                            sb.Append(dataList.ToSplitString(","));
                            sb.Append(")");
                            sb.Append(",");
                        }
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(")");
                        sb.Append(",");
                        sb.Append(StandardCount);
                        sb.Append(")");
                    }
                }
                else
                {
                    // Requiring a miss at every position is written as 并; a smaller StandardCount
                    // needs the summed threshold form instead.
                    if (StandardCount == NumberIndexs.Count)
                    {
                        sb.Append("并(");
                        foreach (int index in NumberIndexs)
                        {
                            sb.Append("不在(");
                            sb.Append(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                            sb.Append(",");
                            sb.Append(dataList.ToSplitString(","));
                            sb.Append(")");
                            sb.Append(",");
                        }
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(")");
                    }
                    else
                    {
                        sb.Append("大等于(");
                        sb.Append("相加(");
                        foreach (int index in NumberIndexs)
                        {
                            sb.Append("不在(");
                            sb.Append(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index].Name);
                            sb.Append(",");
                            sb.Append(dataList.ToSplitString(","));
                            sb.Append(")");
                            sb.Append(",");
                        }
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(")");
                        sb.Append(",");
                        sb.Append(StandardCount);
                        sb.Append(")");
                    }
                }
                return sb.ToString();
            }
            else
            {
                // Without positions, the test names the norm itself, matching the single-value
                // check in CheckDMSMCorrection.
                if (DSType == DMSMType.DS)
                {
                    return "在(" + Norm.Name + "," + dataList.ToSplitString(",") + ")";
                }
                else
                {
                    return "不在(" + Norm.Name + "," + dataList.ToSplitString(",") + ")";
                }
            }
        }

        /// <summary>
        /// 此方案只计算一个表达式
        /// </summary>
        public int getFunctionCount()
        {
            return 1;
        }

        /// <returns>还未修正的数值</returns>
        protected int GetNormValue(LotteryData data)
        {
            // The variables and compiled expression are created on first use and reused
            // afterwards; the variable array is positional, so element i is bound to draw number
            // i.
            if (_function == null)
            {
                _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
                _function = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norm), _dataVaribles, null, null);
            }
            float n;
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                _dataVaribles[i].Data = data.Data[i];
            }
            n = _function.GetData();
           
            _function.ResetData();
            // A NaN result becomes MinValue; the return cast truncates toward zero, so 4.9 yields
            // 4.
            if (float.IsNaN(n))
            {
                n = Norm.MinValue;
            }
            // Bindings are cleared after evaluation, so the variables hold no draw between calls.
            foreach (var dataVariable in _dataVaribles)
            {
                dataVariable.Data = null;
            }
            return (int)n;
        }
    }
}
