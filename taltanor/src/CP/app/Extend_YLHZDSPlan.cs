/*
 * Builds a candidate number set for a lottery metric by walking back through draw history and
 * ranking values by how long ago they last appeared, then scores a later draw against that set.
 * Extend_YLHZDSPlan reads raw numbers at the NumberIndexs positions of each draw, while
 * Extend_YLHZPlan reads one computed metric value per draw through GetNormValue. For
 * Extend_YLHZDSPlan, LoadXml has to run after construction and before GetDMSM, because
 * NumberIndexs and DSType are set only there. GetDMSM stores the chosen integers in
 * DMSMObject.ActualValue, which CheckDMSMCorrection and GetGroupExpression later cast back to
 * List<int>. When DataDuring is set, it limits both the history scan and the top-up step to its
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.DataEngine;
namespace taltanor.CP.app
{
    /// <summary>
    /// 遗漏组选定位胆号码回追方案
    /// </summary>
    public class Extend_YLHZDSPlan : NotifyPropertyChangedBase, IDataPlan
    {
        /// <summary>
        /// Parameter set that GetDMSM falls back to when it is called with null, so it must be
        /// assigned before such a call.
        /// </summary>
        private PlanParameter _curParameterCopy;

        /// <summary>
        /// Always true for this plan.
        /// </summary>
        public bool IsCustomPlan
        {
            get { return true; }
        }

        /// <summary>
        /// True only when the metric spans more than two integers: MinValue 0 and MaxValue 9 give 9
        /// &gt; 1 and true, while a 0..1 metric gives false.
        /// </summary>
        public virtual bool CanScreenDataDuring
        { get { return (Norm.MaxValue - Norm.MinValue > 1); } }

        /// <summary>
        /// 数据源的选用，可以过滤使用范围
        /// 使用Norm资源的整形数值为索引
        /// 比如，遗漏:ZS/ZX/BDW/QES/HZ/HZWX/KD/DXDS/GJ等
        /// </summary>
        public List<int> DataDuring
        {
            get { return _dataDuring; }
            set
            {
                _dataDuring = value;
                // Assigning the range also recomputes MaxDMSMCount. A list of 5 values sets the
                // cap to 4, and null restores the range-based cap that the constructor computes.
                if (_dataDuring == null)
                {
                    MaxDMSMCount = ((int)Norm.MaxValue) - ((int)Norm.MinValue) - Norm.FN.Count;
                }
                else
                {
                    MaxDMSMCount = (_dataDuring.Count) - 1;
                }
            }
        }

        public Dictionary<int, string> SourceDataDuring
        {
            get
            {
                // Built on first access and then cached, so later changes to Norm.Map or the range
                // are not picked up.
                if (_sourceDataDuring == null)
                {
                    _sourceDataDuring = new Dictionary<int, string>();
                    // Labels are zero-padded to the digit count of MaxValue. For example, MaxValue
                    // 11 gives format "D2", so 3 becomes "03".
                    string format = "D" + Norm.MaxValue.ToString().Length.ToString();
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
                            string value = null;
                            // A value missing from Map falls back to the padded number, so every
                            // integer from MinValue to MaxValue gets exactly one entry.
                            if (Norm.Map.TryGetValue(i, out value) == true)
                            {
                                _sourceDataDuring.Add(i, value);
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

        #region IDataPlan 成员
        public int Index
        { get; set; }

        public string Name
        { get; private set; }

        public string Group
        { get; private set; }

        public string Placeholder
        { get; private set; }

        public string Description
        { get; private set; }

        public List<PlanParameter> Parameters
        {
            get { return _parameters; }
        }

        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
            set
            {
                // The change notification is raised only when a different reference is assigned.
                if (_curParameterCopy == value)
                    return;
                _curParameterCopy = value;
                RaisePropertyChanged("CurParameterCopy");
            }
        }

        public LotteryDataNorm Norm
        { get; private set; }

        public DMSMType DSType
        { get; private set; }

        /// <summary>
        /// 最大定码
        /// Norm中的数值共有多少个，转换为定码后最大就是多少个
        /// </summary>
        public int MaxDMSMCount
        { get; private set; }

        /// <summary>
        /// 最小定码
        /// </summary>
        public int MinDMSMCount
        { get; private set; }

        /// <summary>
        /// 默认定码数量
        /// </summary>
        public int DefaultDSCount
        { get; private set; }

        /// <summary>
        /// 默认统计周期
        /// </summary>
        public int DefaultCycle
        { get; private set; }

        /// <summary>
        /// 数字号码索引
        /// </summary>
        public List<int> NumberIndexs
        { get; set; }
        #endregion

        #region Field
        private List<PlanParameter> _parameters = new List<PlanParameter>();
        #endregion

        #region Ctor
        public Extend_YLHZDSPlan(LotteryDataNorm norm)
        {
            this.Norm = norm;
            // The initial cap is MaxValue minus MinValue, less the count of Norm.FN. MinDMSMCount
            // is fixed at 1.
            MaxDMSMCount = ((int)Norm.MaxValue) - ((int)Norm.MinValue) - Norm.FN.Count;
            MinDMSMCount = 1;
        }
        #endregion
        /// <summary>
        /// Reads settings from attributes of config. A null config leaves everything unset, and a
        /// non-numeric value in a numeric attribute makes Convert.ToInt32 throw.
        /// </summary>
        public virtual void LoadXml(XElement config)
        {
            if (config == null)
                return;

            XAttribute xAttr = config.Attribute("DSType");
            if (xAttr != null)
                this.DSType = (DMSMType)Convert.ToInt32(xAttr.Value);

            xAttr = config.Attribute("Name");
            if (xAttr != null)
                this.Name = xAttr.Value;

            xAttr = config.Attribute("Group");
            if (xAttr != null)
                this.Group = xAttr.Value;

            xAttr = config.Attribute("Description");
            if (xAttr != null)
                this.Description = xAttr.Value;

            xAttr = config.Attribute("DefaultDSCount");
            if (xAttr != null)
                this.DefaultDSCount = Convert.ToInt32(xAttr.Value);
            else
            {
                // When DefaultDSCount is absent, it is derived from MaxDMSMCount: 1 below 3,
                // otherwise half the cap rounded up, capped at 10, plus one. A cap of 9 gives
                // min(10, 5) + 1 = 6, and a cap of 30 gives min(10, 15) + 1 = 11. Because the rule
                // reads MaxDMSMCount, assigning DataDuring before this call changes the result.
                if (MaxDMSMCount < 3)
                    DefaultDSCount = 1;
                else
                    DefaultDSCount = Math.Min(10, (MaxDMSMCount + 1) / 2) + 1;
            }

            xAttr = config.Attribute("DefaultCycle");
            // Defaults to 3 when the attribute is absent.
            this.DefaultCycle = xAttr != null ? Convert.ToInt32(xAttr.Value) : 3;

            xAttr = config.Attribute("Index");
            // A missing Index becomes int.MaxValue, which is above any configured value.
            this.Index = xAttr != null ? Convert.ToInt32(xAttr.Value) : int.MaxValue;

            xAttr = config.Attribute("NumberIndexs");
            if (xAttr != null)
            {
                // Comma-separated positions into each draw's Data, with empty pieces dropped, so
                // "0,,2" gives [0, 2]. The attribute is required, and its absence throws after all
                // other settings have already been applied.
                NumberIndexs = xAttr.Value.Split(new char[] { ',' },
                    StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList();
            }
            else
                throw new Exception("NumberIndexs不能为空！");
        }

        public override string ToString()
        {
            return Name;
        }

        #region 自定义方案
        /// <summary>
        /// Picks planParameter.DMSMCount values that have gone longest without appearing at any of
        /// the NumberIndexs positions.
        /// </summary>
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            if (planParameter == null)
                planParameter = CurParameterCopy;

            LotteryData tempData = data;
            int MaxLength = (int)(this.Norm.MaxValue - this.Norm.MinValue + 1);
            List<int> resultNumbers = new List<int>(MaxLength);
            List<int> dmsmNumbers = new List<int>(planParameter.DMSMCount);

            if (DataDuring == null)
            {
                // Walks backwards from the given draw through PrevData, adding each position's
                // value the first time it is seen, so the list runs from most recently seen to
                // least recently seen. The walk ends once MaxLength distinct values are collected
                // or history runs out.
                while (tempData != null && resultNumbers.Count < MaxLength)
                {
                    foreach (var index in NumberIndexs)
                    {
                        int number =(int)tempData.Data[index].Value;
                        if (resultNumbers.Contains(number) == false)
                            resultNumbers.Add(number);
                    }
                    tempData = tempData.PrevData;
                }
                // Reversing puts the value last seen longest ago first, so Take keeps the most
                // overdue ones. With range 0..9, one position, DMSMCount 2 and history 3, 5, 3, 7
                // (newest first, nothing older), the list collects [3, 5, 7], reverses to [7, 5,
                // 3] and yields [7, 5].
                resultNumbers.Reverse();
                if (resultNumbers.Count >= planParameter.DMSMCount)
                    dmsmNumbers.AddRange(resultNumbers.Take(planParameter.DMSMCount));
                else
                    dmsmNumbers.AddRange(resultNumbers);

                // If history gave too few distinct values, the smallest unused integers from
                // MinValue upward fill the gap. Values never seen therefore come after the seen
                // ones and in ascending order: DMSMCount 5 in the example above gives [7, 5, 3, 0,
                // 1].
                if (dmsmNumbers.Count < planParameter.DMSMCount)
                {
                    for (int i = (int)Norm.MinValue; i <= (int)Norm.MaxValue; i++)
                    {
                        if (dmsmNumbers.Count >= planParameter.DMSMCount)
                            break;
                        if (dmsmNumbers.Contains(i) == false)
                            dmsmNumbers.Add(i);
                    }
                }
            }
            else
            {
                // With DataDuring set, the walk aims for DataDuring.Count distinct values, and any
                // value outside the list is skipped here and in the top-up below.
                MaxLength = this.DataDuring.Count;
                while (tempData != null && resultNumbers.Count < MaxLength)
                {
                    foreach (var index in this.NumberIndexs)
                    {
                        int number = (int)tempData.Data[index].Value;
                        if (resultNumbers.Contains(number) == false && DataDuring.Contains(number))
                            resultNumbers.Add(number);
                    }
                    tempData = tempData.PrevData;
                }
                resultNumbers.Reverse();
                if (resultNumbers.Count >= planParameter.DMSMCount)
                    dmsmNumbers.AddRange(resultNumbers.Take(planParameter.DMSMCount));
                else
                    dmsmNumbers.AddRange(resultNumbers);

                if (dmsmNumbers.Count < planParameter.DMSMCount)
                {
                    for (int i = (int)Norm.MinValue; i <= (int)Norm.MaxValue; i++)
                    {
                        if (dmsmNumbers.Count >= planParameter.DMSMCount)
                            break;
                        if (!dmsmNumbers.Contains(i) && DataDuring.Contains(i))
                            dmsmNumbers.Add(i);
                    }
                }
            }
            DMSMObject dsmo = new DMSMObject();
            // Display width is the digit count of MaxValue, for example 2 for a maximum of 11.
            int r_numLen = Norm.MaxValue.ToString().Length;
            if (Norm.Map != null)
            {
                var map = Norm.Map;
                List<string> values = new List<string>(dmsmNumbers.Count);
                foreach (var number in dmsmNumbers)
                {
                    string value;
                    if (map.TryGetValue(number, out value))
                    {
                        values.Add(value);
                    }
                    else
                    {
                        values.Add(number.ToString().PadLeft(r_numLen, '0'));
                    }
                }
                // PresentString is always space-joined. QunFaString drops the separator when the
                // width is 1, so [7, 5] becomes "75" there and "7 5" here.
                dsmo.PresentString = values.ToSplitString(" ");
                dsmo.QunFaString = values.ToSplitString(r_numLen > 1 ? " " : "");
                dsmo.ValueList = values;
            }
            else
            {
                dsmo.PresentString = dmsmNumbers.ToSplitNumberString(r_numLen, " ");
                dsmo.QunFaString = dmsmNumbers.ToSplitNumberString(r_numLen, r_numLen > 1 ? " " : "");
                dsmo.ValueList = dmsmNumbers.Select(x => x.ToString().PadLeft(r_numLen, '0')).ToList();
            }
            // The raw integers travel in ActualValue for the check and expression methods below.
            dsmo.ActualValue = dmsmNumbers;
            return dsmo;
        }
        #endregion
        #region CheckCorrection
        /// <summary>
        /// Scores a draw against a set from GetDMSM using the value that GetNormValue computes from
        /// the metric expression. With DSType Off, a value inside the set scores int.MaxValue and
        /// one outside scores 0; any other DSType reverses this.
        /// </summary>
        public virtual ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            int normValue = GetNormValue(data);

            ObjectResult correction = new ObjectResult(0, null);

            List<int> values = dmsm.ActualValue as List<int>;
            if (DSType == DMSMType.Off)
            {
                correction.Result = (values).Contains(normValue) ? int.MaxValue : 0;
            }
            else
            {
                correction.Result = !(values).Contains(normValue) ? int.MaxValue : 0;
            }
            // Data is the draw's numbers as text: padded and space-separated when the lottery's
            // number width exceeds 1, otherwise concatenated.
            if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
                correction.Data = data.Data.Select(x => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            else
                correction.Data = data.Data.ToSplitString("");
            return correction;
        }
        #endregion

        /// <summary>
        /// Produces the textual condition that matches the scoring in CheckDMSMCorrection. With
        /// DSType Off it is "在(" (in), otherwise "不在(" (not in), followed by Norm.Name and the
        /// comma-joined integers, for example 在(Name,7,5).
        /// </summary>
        public virtual string GetGroupExpression(DMSMObject dmsm)
        {
            var dsValues = dmsm.ActualValue as List<int>;
            if (DSType == DMSMType.Off)
                return "在(" + Norm.Name + "," + dsValues.ToSplitString(",") + ")";
            return "不在(" + Norm.Name + "," + dsValues.ToSplitString(",") + ")";
        }
        protected int GetNormValue(LotteryData data)
        {
            // Compiles the metric expression on the first call only, then reuses the cached
            // function and its variable slots.
            if (_function == null)
            {
                _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
                _function = NumberFunction.CreateFunction(
                    CoreApp.Current.CurrentClient.NormManager.GetActualExpression(this.Norm), _dataVaribles, null);
            }

            // Slot i is bound to the i-th number of the draw, so data.Data needs at least as many
            // entries as there are slots.
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                _dataVaribles[i].Data = data.Data[i];
            }
            float value = _function.GetData();
            _function.ResetData();
            // A NaN result is replaced by MinValue, so every draw still yields a number.
            if (float.IsNaN(value))
            {
                value = Norm.MinValue;
            }

            // Slots are cleared after evaluation so the cached variables stop referencing this
            // draw.
            foreach (var item in _dataVaribles)
            {
                item.Data = null;
            }
            // The cast truncates toward zero, so 4.7 becomes 4.
            return (int)value;
        }
        /// <summary>
        /// This plan reports a single function.
        /// </summary>
        public int getFunctionCount()
        {
            return 1;
        }


        /// <summary>
        /// Created lazily by GetNormValue and shared by every later call on this instance.
        /// </summary>
        private DataVariable[] _dataVaribles;
        private NumberFunction _function;
        private List<int> _dataDuring;
        private Dictionary<int, string> _sourceDataDuring;
    }
    /// <summary>
    /// 遗漏组选号码回追方案
    /// </summary>
    public class Extend_YLHZPlan : Extend_BasicPlan
    {
        /// <summary>
        /// Fixed group name for this plan type.
        /// </summary>
        public override string DefaultGroup
        { get { return "遗漏回追系列"; } }

        public Extend_YLHZPlan(LotteryDataNorm norm) : base(norm) { }

        /// <summary>
        /// Uses the same overdue ranking as Extend_YLHZDSPlan.GetDMSM, but each draw contributes
        /// one value, the metric computed by GetNormValue, instead of raw numbers at fixed
        /// positions. Metric values 12, 9, 12, 15 (newest first) with DMSMCount 2 collect [12, 9,
        /// 15], reverse to [15, 9, 12] and return [15, 9].
        /// </summary>
        public override DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            if (planParameter == null)
                planParameter = CurParameterCopy;

            LotteryData tempData = data;
            int MaxLength = (int)(this.Norm.MaxValue - this.Norm.MinValue + 1);
            List<int> resultNumbers = new List<int>(MaxLength);
            List<int> dmsmNumbers = new List<int>(planParameter.DMSMCount);

            if (DataDuring == null)
            {
                while (tempData != null && resultNumbers.Count < MaxLength)
                {
                    // Each visited draw costs one expression evaluation, and the walk may visit
                    // many draws before MaxLength distinct values appear.
                    int number = GetNormValue(tempData);
                    if (resultNumbers.Contains(number) == false)
                        resultNumbers.Add(number);
                    tempData = tempData.PrevData;
                }
                resultNumbers.Reverse();
                if (resultNumbers.Count >= planParameter.DMSMCount)
                    dmsmNumbers.AddRange(resultNumbers.Take(planParameter.DMSMCount));
                else
                    dmsmNumbers.AddRange(resultNumbers);

                if (dmsmNumbers.Count < planParameter.DMSMCount)
                {
                    for (int i = (int)Norm.MinValue; i <= (int)Norm.MaxValue; i++)
                    {
                        if (dmsmNumbers.Count >= planParameter.DMSMCount)
                            break;
                        if (dmsmNumbers.Contains(i) == false)
                            dmsmNumbers.Add(i);
                    }
                }
            }
            else
            {
                MaxLength = this.DataDuring.Count;
                while (tempData != null && resultNumbers.Count < MaxLength)
                {
                    int number = GetNormValue(tempData);
                    // Values outside DataDuring are skipped, so only allowed values count toward
                    // MaxLength.
                    if (resultNumbers.Contains(number) == false && DataDuring.Contains(number))
                        resultNumbers.Add(number);
                    tempData = tempData.PrevData;
                }
                resultNumbers.Reverse();
                if (resultNumbers.Count >= planParameter.DMSMCount)
                    dmsmNumbers.AddRange(resultNumbers.Take(planParameter.DMSMCount));
                else
                    dmsmNumbers.AddRange(resultNumbers);

                if (dmsmNumbers.Count < planParameter.DMSMCount)
                {
                    for (int i = (int)Norm.MinValue; i <= (int)Norm.MaxValue; i++)
                    {
                        if (dmsmNumbers.Count >= planParameter.DMSMCount)
                            break;
                        if (dmsmNumbers.Contains(i) == false && DataDuring.Contains(i))
                            dmsmNumbers.Add(i);
                    }
                }
            }
            DMSMObject dsmo = new DMSMObject();
            int r_numLen = Norm.MaxValue.ToString().Length;
            if (Norm.Map != null)
            {
                var map = Norm.Map;
                List<string> values = new List<string>(dmsmNumbers.Count);
                foreach (var number in dmsmNumbers)
                {
                    // The integer is widened to float for the Map lookup.
                    float key = number;
                    string value;
                    if (map.TryGetValue(key, out value))
                    {
                        values.Add(value);
                    }
                    else
                    {
                        values.Add(number.ToString().PadLeft(r_numLen, '0'));
                    }
                }
                dsmo.PresentString = values.ToSplitString(" ");
                dsmo.QunFaString = values.ToSplitString(r_numLen > 1 ? " " : "");
                dsmo.ValueList = values;
            }
            else
            {
                dsmo.PresentString = dmsmNumbers.ToSplitNumberString(r_numLen, " ");
                dsmo.QunFaString = dmsmNumbers.ToSplitNumberString(r_numLen, r_numLen > 1 ? " " : "");
                dsmo.ValueList = dmsmNumbers.Select(x => x.ToString().PadLeft(r_numLen, '0')).ToList();
            }
            dsmo.ActualValue = dmsmNumbers;
            return dsmo;
        }
    }
}
