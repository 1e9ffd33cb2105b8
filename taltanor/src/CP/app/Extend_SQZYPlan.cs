/*
 * Picks numbers around a value computed from a draw: GetNormValue evaluates the expression the
 * norm manager supplies for Norm over the draw's Data, and GetDMSM takes Num numbers below and Num
 * above that value, wrapping at the norm's range. The constructor sets range-based limits and
 * Index from the norm, and LoadXml, when given an element, then fixes the count limits to twice
 * Num. CheckDMSMCorrection scores a saved list against the value from the draw it is given, and
 * GetGroupExpression renders the list as a condition string. The compiled function and its
 * variable array are created on first use and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Linq.Expressions;
using taltanor.DataEngine;

using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// 上期左右系列胆码杀码算法
    /// </summary>
    public class Extend_SQZYPlan : NotifyPropertyChangedBase, IDataPlan
    {
        #region IDataPlan 成员
        public const string DEFAULT_GROUPNAME = "上期左右系列";
        public bool IsCustomPlan { get { return true; } }

        public bool CanScreenDataDuring
        {
            get
            {
                return false;
            }
        }

        public List<int> DataDuring { get; set; }

        public Dictionary<int, string> SourceDataDuring { get; private set; }

        public int Index { get; set; }

        public string Name { get; private set; }

        public int Num { get; private set; }

        public string Group { get; private set; }

        public string Placeholder { get; private set; }

        public string Description { get; private set; }

        private List<PlanParameter> _parameters = new List<PlanParameter>();
        public List<PlanParameter> Parameters { get { return _parameters; } }

        private PlanParameter _curParameterCopy;
        public PlanParameter CurParameterCopy
        {
            get
            {
                return _curParameterCopy;
            }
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
        #endregion

        public Extend_SQZYPlan(LotteryDataNorm norm)
        {
            Norm = norm;
            // Until LoadXml runs, this limit is the span of the norm's range minus the count of
            // Norm.FN.
            MaxDMSMCount = (int)Norm.MaxValue - (int)Norm.MinValue - (Norm.FN.Count);
            MinDMSMCount = 1;
            // Index starts from the norm, but LoadXml overwrites it, using int.MaxValue when the
            // Index attribute is absent.
            Index = norm.Index;
        }

        public void LoadXml(XElement config)
        {
            if (config == null) { return; }

            XAttribute att = config.Attribute("DSType");
            if (att != null) { DSType = (DMSMType)Convert.ToInt32(att.Value); }

            att = config.Attribute("Name");
            if (att != null) { Name = att.Value; }

            att = config.Attribute("Placeholder");
            Placeholder = att != null ? att.Value : null;

            att = config.Attribute("Group");
            Group = att != null ? att.Value : DEFAULT_GROUPNAME;

            att = config.Attribute("Description");
            if (att != null) { Description = att.Value; }

            // Num has no fallback and must be present; MaxDMSMCount, MinDMSMCount and
            // DefaultDSCount all become Num * 2, matching the Num values GetDMSM adds on each side
            // of the seed.
            att = config.Attribute("Num");
            Num = Convert.ToInt32(att.Value);
            DefaultDSCount = Num * 2;

            att = config.Attribute("DefaultCycle");
            DefaultCycle = att != null ? Convert.ToInt32(att.Value) : 3;

            att = config.Attribute("Index");
            Index = att != null ? Convert.ToInt32(att.Value) : int.MaxValue;

            MaxDMSMCount = Num * 2;
            MinDMSMCount = Num * 2;
            DefaultDSCount = Num * 2;
        }

        public override string ToString()
        {
            return Name;
        }

        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            if (planParameter == null) { planParameter = CurParameterCopy; }
            // The parameter only sizes the list; how many values are added comes from Num, or from
            // MaxDMSMCount when data is null.
            List<int> values = new List<int>(planParameter.DMSMCount);
            if (data != null)
            {
                int minValue = (int)Norm.MinValue;
                int maxValue = (int)Norm.MaxValue;
                int normValue = GetNormValue(data);

                // Walks down from the seed Num times, wrapping from below MinValue to MaxValue;
                // the next loop walks up and wraps past MaxValue to MinValue. With range 0 to 9,
                // seed 0 and Num 2, this adds 9 and 8, then 1 and 2, which are sorted later to 1 2
                // 8 9.
                for (int i = 0, value = normValue; i < Num; i++)
                {
                    value = value - 1;
                    if (value < minValue) { value = maxValue; }
                    values.Add(value);
                }

                for (int i = 0, value = normValue; i < Num; i++)
                {
                    value = value + 1;
                    if (value > maxValue) { value = minValue; }
                    values.Add(value);
                }
            }
            else
            {
                // Without a draw, the list is the first MaxDMSMCount numbers starting at
                // Norm.MinValue: MinValue 0 and MaxDMSMCount 4 give 0, 1, 2, 3.
                for (int i = 0, value = (int)Norm.MinValue - 1; i < MaxDMSMCount; i++)
                {
                    value = value + 1;
                    values.Add(value);
                }
            }

            DMSMObject result = new DMSMObject();
            values = values.OrderBy(x => x).ToList();
            // Width comes from the text of Norm.MaxValue, so a maximum of 27 gives 2.
            int numLen = Norm.MaxValue.ToString().Length;
            // When Norm.Map is set, each value is shown by its mapped label if the map has that
            // key (looked up as a float), and otherwise as zero-padded digits; ValueList then
            // holds these texts, while ActualValue keeps the integers.
            if (Norm.Map != null)
            {
                Dictionary<float, string> tmp = Norm.Map;
                List<string> list = new List<string>(values.Count);
                foreach (var item in values)
                {
                    float key = item;
                    string tmp2 = key.ToString();
                    if (tmp.TryGetValue(key, out tmp2))
                    {
                        list.Add(tmp2);
                    }
                    else
                    {
                        list.Add(key.ToString().PadLeft(numLen, '0'));
                    }
                }
                result.PresentString = list.ToSplitString(" ");
                result.QunFaString = list.ToSplitString(numLen > 1 ? " " : "");
                result.ValueList = list;
            }
            else
            {
                result.PresentString = values.ToSplitNumberString(numLen, " ");
                result.QunFaString = values.ToSplitNumberString(numLen, numLen > 1 ? " " : "");
                result.ValueList = (from x in values select x.ToString().PadLeft(numLen, '0')).ToList();
            }
            result.ActualValue = values;
            return result;
        }

        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            // Uses the same seed computation as GetDMSM, evaluating the expression over this draw.
            int normValue = GetNormValue(data);
            ObjectResult result = new ObjectResult();
            List<int> values = dmsm.ActualValue as List<int>;
            // When DSType is DMSMType.DM, a hit means the seed value is in the list; for any other
            // type, a hit means it is absent.
            if (DSType == DMSMType.DM)
            {
                result.Result = values.Contains(normValue) ? DMSM_Outcome.Hit : DMSM_Outcome.NoHit;
            }
            else
            {
                result.Result = !values.Contains(normValue) ? DMSM_Outcome.Hit : DMSM_Outcome.NoHit;
            }
            // The display string depends on NumberStringLen: above 1, the values are joined with
            // spaces at that width; otherwise the entries are joined with no separator.
            if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
            {
                result.Data = data.Data.Select(x => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            }
            else
            {
                result.Data = data.Data.ToSplitString("");
            }
            return result;
        }

        /// <summary>
        /// Builds a condition from the norm's name and the comma-joined values, for example
        /// 在(Name,1,2,8,9) when DSType is DMSMType.DM and the 不在 form otherwise.
        /// </summary>
        public string GetGroupExpression(DMSMObject dmsm)
        {
            List<int> values = dmsm.ActualValue as List<int>;
            if (DSType == DMSMType.DM)
            {
                return "在(" + Norm.Name + "," + values.ToSplitString(",") + ")";
            }
            else
            {
                return "不在(" + Norm.Name + "," + values.ToSplitString(",") + ")";
            }
        }

        /// <summary>
        /// 此方案只计算一个表达式
        /// </summary>
        public int getFunctionCount()
        {
            return 1;
        }

        /// <summary>
        /// On the first call, the norm manager supplies a fresh variable array and the function
        /// compiled from Norm's actual expression; both stay in the fields and are reused by later
        /// calls.
        /// </summary>
        private int GetNormValue(LotteryData data)
        {
            if (_function == null)
            {
                _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
                _function = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norm), _dataVaribles, null, null);
            }
            // Variable i receives data.Data[i], so data.Data needs at least as many entries as
            // there are variables.
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                _dataVaribles[i].Data = data.Data[i];
            }
            float value = _function.GetData();
            _function.ResetData();

            //数值出界的情况需要注意
            if (float.IsNaN(value))
            {
                //对于数值出界的项使用最小值
                value = Norm.MinValue;
            }
            // Clears the variables' inputs, so the cached array holds no reference to this draw
            // between calls.
            foreach (var item in _dataVaribles)
            {
                item.Data = null;
            }
            // The cast truncates toward zero: 3.7 becomes 3 and -3.7 becomes -3.
            return (int)value;
        }
        /// <summary>
        /// Shared by every GetNormValue call on this instance, and null until the first call.
        /// </summary>
        private taltanor.DataEngine.DataVariable[] _dataVaribles;
        private taltanor.DataEngine.NumberFunction _function;
    }
}
