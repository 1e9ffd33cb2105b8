/*
 * Holds a number plan built from a list of norms: it turns a draw into one value per norm, picks a
 * set of numbers for each norm, and later scores a draw against those picks. The constructor fixes
 * Norms and the count bounds first, and LoadXml then fills display and default settings, with the
 * DefaultDSCount fallback reading MaxDMSMCount from that first step. GetDMSM and
 * CheckDMSMCorrection both go through GetNormValue, which compiles one expression per norm on
 * first use and reuses the shared variable array on every call. GetGroupExpression renders the
 * same picks as a textual condition.
 */
using System;
using System.Linq;
using System.Text;
using taltanor.DataEngine;
using System.Xml.Linq;
using myDataTypeDefi;
using System.Collections.Generic;

namespace taltanor.CP.app
{
    /// <summary>
    /// Norms order is the index order used by every per-norm list in this class: norm values,
    /// picks, compiled functions and output strings.
    /// </summary>
    public class DWDSPlan : NotifyPropertyChangedBase, IDataPlan
    {
        /// <summary>
        /// Group name LoadXml assigns when the config has no Group attribute.
        /// </summary>
        public const string DEFAULT_GROUPNAME = "直选系列";
        private List<PlanParameter> _parameters = new List<PlanParameter>();
        /// <summary>
        /// Parameter set that GetDMSM falls back to when called with a null planParameter.
        /// </summary>
        private PlanParameter _curParameterCopy;

        /// <summary>
        /// Input variables shared by all compiled norm functions; GetNormValue binds them to one
        /// draw's numbers and clears them again after evaluation.
        /// </summary>
        private DataVariable[] _dataVaribles;
        /// <summary>
        /// One compiled expression per norm, in Norms order; stays null until the first
        /// GetNormValue call runs Init.
        /// </summary>
        private NumberFunction[] _functions;

        #region IPlan 成员
        /// <summary>
        /// 是否是自定义方案
        /// </summary>
        public bool IsCustomPlan
        {
            get
            {
                return false;
            }
        }

        public bool CanScreenDataDuring
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 筛选时间范围
        /// </summary>
        public List<int> DataDuring
        {
            get;
            set;
        }

        public Dictionary<int, string> SourceDataDuring
        {
            get;
            private set;
        }
        /// <summary>
        /// 计划的顺序
        /// </summary>
        public int Index
        {
            get;
            set;
        }
        /// <summary>
        /// 计划的名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }
        /// <summary>
        /// 计划的分组
        /// </summary>
        public string Group
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 计划配置的占位信息
        /// </summary>
        public string Placeholder
        {
            get;
            private set;
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// 计划参数
        /// </summary>
        public List<PlanParameter> Parameters 
        {
            get
            {
                return _parameters;
            }
        }
        /// <summary>
        /// 当前参数
        /// </summary>
        public PlanParameter CurParameterCopy 
        {
            get
            {
                return _curParameterCopy;
            }
            set
            {
                // Assigning the same instance again returns early, so no redundant change
                // notification is raised.
                if (ReferenceEquals(_curParameterCopy, value))
                {
                    return;
                }
                _curParameterCopy = value;
                // The raised name matches this property's name, so bindings listen for
                // "CurParameterCopy".
                RaisePropertyChanged("CurParameterCopy");
            }
        }
        #endregion
        #region IDSPlan 成员
        /// <summary>
        /// 方案指标
        /// </summary>
        public List<LotteryDataNorm> Norms
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取号码的方式
        /// </summary>
        public DMSMType DSType
        {
            get;
            private set;
        }

        public int MaxDMSMCount
        {
            get;
            private set;
        }
        public int MinDMSMCount
        {
            get;
            private set;
        }

        public int DefaultDSCount
        {
            get;
            private set;
        }
        /// <summary>
        /// 默认遗漏周期
        /// </summary>
        public int DefaultCycle
        {
            get;
            private set;
        }
        /// <summary>
        /// 中奖号码的标准个数
        /// </summary>
        /// <remarks>
        /// 默认为Norms的个数。
        /// 而组选则不为Norms的个数
        /// </remarks>
        public int StandardCount
        {
            get;
            private set;
        }
        /// <summary>
        /// 修正结果列表的中奖个数
        /// </summary>
        public bool ShowRightCount
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// 使用指标初始化方案
        /// </summary>
        /// <param name="norms"></param>
        public DWDSPlan(IEnumerable<LotteryDataNorm> norms)
        {
            // Copies the norms into a new list, so later changes to the caller's collection do not
            // alter this plan.
            Norms = new List<LotteryDataNorm>(norms);
            var max = int.MaxValue;
            foreach (var item in norms)
            {
                // MaxDMSMCount becomes the smallest span MaxValue minus MinValue over all norms;
                // for norms 0..9 and 1..11 that is min(9, 10) = 9. With no norms it stays
                // int.MaxValue.
                max = Math.Min(max, (int)item.MaxValue - (int)item.MinValue);
            }
            MaxDMSMCount = max;
            MinDMSMCount = 1;
        }
        /// <summary>
        /// 从方案组的配置文件中读取配置
        /// </summary>
        /// <param name="config"></param>
        public void LoadXml(XElement config)
        {
            // A null config leaves every property set by this method untouched.
            if (config == null) return;
            var attr = config.Attribute("DSType");
            if (attr != null) DSType = (DMSMType)Convert.ToInt32(attr.Value);
            attr = config.Attribute("Name");
            // Name and Description keep their previous values when the attribute is absent, while
            // Placeholder is reset to null.
            if (attr != null) Name = (attr.Value); 
            attr = config.Attribute("Placeholder");
            Placeholder = (attr == null ? null : attr.Value);
            attr = config.Attribute("Group");
            Group = (attr == null ? DEFAULT_GROUPNAME : attr.Value);
            attr = config.Attribute("Description");
            if (attr != null) Description = (attr.Value);
            attr = config.Attribute("DefaultDSCount");
            // The fallback derives from MaxDMSMCount set by the constructor, using integer
            // division: with 9 it is min(10, (9 + 1) / 3 + 1) = min(10, 4) = 4.
            DefaultDSCount = attr == null ? Math.Min(10, ((MaxDMSMCount + 1) / 3) + 1) : Convert.ToInt32(attr.Value);
            attr = config.Attribute("DefaultCycle");
            DefaultCycle = attr == null ? 3 : Convert.ToInt32(attr.Value);
            attr = config.Attribute("StandardCount");
            // Without the attribute every norm has to match for a hit; any other value switches
            // CheckDMSMCorrection and GetGroupExpression to counting mode.
            StandardCount = attr == null ? Norms.Count : Convert.ToInt32(attr.Value);
            attr = config.Attribute("Index");
            // A missing Index gives int.MaxValue, the largest possible order value.
            Index = attr == null ? int.MaxValue : Convert.ToInt32(attr.Value);
            attr = config.Attribute("ShowRightCount");
            // Convert.ToBoolean accepts true or false in any letter case and throws
            // FormatException on other text; the Convert.ToInt32 calls above likewise throw on
            // non-numeric text.
            ShowRightCount = (attr != null && Convert.ToBoolean(attr.Value));
            attr = config.Attribute("MinDMSMCount");
            if (attr != null)
            {
                MinDMSMCount = Convert.ToInt32(attr.Value);
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        #region IDataPlan
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            // A null planParameter uses CurParameterCopy, which must already be set.
            if (planParameter == null) planParameter = this.CurParameterCopy;
            var normValues = GetNormValue(data);
            var modulusCount = planParameter.Modulus.Length;
            var ssList = new List<List<int>>(this.Norms.Count);
            for (int i = 0; i < this.Norms.Count; i++)
            {
                // Collects DMSMCount distinct numbers for norm i; each candidate comes from
                // GetNextValue given the step j, the absolute norm value, the draw term and the
                // norm's bounds.
                var gb = new List<int>(planParameter.DMSMCount);
                int j = 0;
                while (j < planParameter.DMSMCount)
                {
                    normValues[i] = Math.Abs(normValues[i]);
                    int val = planParameter.GetNextValue(j, normValues[i], data.Term, (int)this.Norms[i].MinValue, (int)this.Norms[i].MaxValue);
                    int delta = val;
                    int deltan = delta - 1;
                    bool found = false;
                    // On a collision or a value above MaxValue, probing alternates outward from
                    // the candidate: val-1, val+1, val-2, val+2 and so on. Example with range
                    // 0..9, chosen {3,4} and candidate 4: 4 is taken, 3 is taken, 5 is free, so 5
                    // is used.
                    while (delta > this.Norms[i].MaxValue || gb.Contains(delta))
                    {
                        delta++;
                        if (deltan >= this.Norms[i].MinValue && !gb.Contains(deltan))
                        {
                            val = deltan;
                            found = true;
                            break;
                        }
                        deltan--;
                        // Throws once both directions are past the norm's bounds, which happens
                        // when DMSMCount exceeds the free values left in the range.
                        if (deltan < this.Norms[i].MinValue && delta > this.Norms[i].MaxValue)
                        {
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    if (!found)
                    {
                        val = delta;
                    }
                    gb.Add(val);
                    j++;
                }
                // Each norm's picks are stored in ascending order.
                ssList.Add(gb.OrderBy(x => x).ToList());
            }
            var rlt = new DMSMObject();
            rlt.ValueList = new List<string>();
            var vl = new List<string>(ssList.Count);
            for (int i = 0; i < ssList.Count; i++)
            {
                // Field width is the digit count of the norm's MaxValue text: 11 gives width 2, so
                // 3 becomes "03" and numbers are space-separated, while 9 gives width 1 and no
                // separator.
                int r_numLen = this.Norms[i].MaxValue.ToString().Length;
                vl.Add(ssList[i].ToSplitNumberString(r_numLen, r_numLen > 1 ? " " : ""));
                // ValueList is flat across all norms in Norms order, each number zero-padded to
                // that width.
                rlt.ValueList.AddRange(ssList[i].Select(x => { int num = x; return num.ToString().PadLeft(r_numLen, '0'); }));
            }
            // ActualValue keeps the List<List<int>> that CheckDMSMCorrection and
            // GetGroupExpression cast back.
            rlt.ActualValue = ssList;
            rlt.PresentString = vl.ToSplitString(CoreApp.Current.CurrentClient.ZhiXuanSplit);
            // QunFaString uses the trimmed separator, so surrounding spaces in ZhiXuanSplit appear
            // only in PresentString.
            rlt.QunFaString = vl.ToSplitString(CoreApp.Current.CurrentClient.ZhiXuanSplit.Trim());
            return rlt;
        }
        /// <summary>
        /// 获取中奖与否
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dmsm"></param>
        /// <returns></returns>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            var rlt = new ObjectResult(0, null);
            var normValues = GetNormValue(data);
            // Relies on dmsm having come from GetDMSM, so each inner list lines up by index with
            // Norms and the computed norm values.
            var gb_ss = dmsm.ActualValue as List<List<int>>;
            // When StandardCount equals the norm count every position must qualify: DM needs each
            // norm value inside its picks, SM needs each outside. A hit yields int.MaxValue, or
            // StandardCount when ShowRightCount is set; a miss yields 0.
            if (this.StandardCount == this.Norms.Count)
            {
                if (this.DSType == DMSMType.DM)
                {
                    int isRight = 1;
                    for (int i = 0; i < normValues.Length; i++)
                    {
                        if (!gb_ss[i].Contains(normValues[i]))
                        {
                            isRight = 0;
                            break;
                        }
                    }
                    if (!this.ShowRightCount)
                        rlt.Result = isRight == 1 ? int.MaxValue : 0;
                    else rlt.Result = isRight == 1 ? StandardCount : 0;
                }
                else
                {
                    int isRight = 1;
                    for (int i = 0; i < normValues.Length; i++)
                    {
                        if (gb_ss[i].Contains(normValues[i]))
                        {
                            isRight = 0;
                            break;
                        }
                    }
                    if (!this.ShowRightCount)
                        rlt.Result = isRight == 1 ? int.MaxValue : 0;
                    else rlt.Result = isRight == 1 ? StandardCount : 0;
                }
            }
            else
            {
                // Counting mode: qualifying positions are counted and a hit needs at least
                // StandardCount. Example: DM, StandardCount 2, values 1,5,7 against
                // {1,2},{3,4},{7} counts 2, a hit giving 2 with ShowRightCount on and int.MaxValue
                // otherwise.
                if (this.DSType == DMSMType.DM)
                {
                    int right = 0;
                    for (int i = 0; i < normValues.Length; i++)
                    {
                        if (gb_ss[i].Contains(normValues[i]))
                        {
                            right++;
                        }
                    }
                    if (!this.ShowRightCount)
                        rlt.Result = right >= this.StandardCount ? int.MaxValue : 0;
                    else rlt.Result = right >= this.StandardCount ? right : 0;
                }
                else
                {
                    int right = 0;
                    for (int i = 0; i < normValues.Length; i++)
                    {
                        if (!gb_ss[i].Contains(normValues[i]))
                        {
                            right++;
                        }
                    }
                    if (!this.ShowRightCount)
                        rlt.Result = right >= this.StandardCount ? int.MaxValue : 0;
                    else rlt.Result = right >= this.StandardCount ? right : 0;
                }
            }

            // Data holds the draw numbers as text: formatted with the lottery's number length and
            // spaces when that length exceeds 1, otherwise joined with no separator.
            if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
            {
                rlt.Data = data.Data.Select((x) => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            }
            else
            {
                rlt.Data = data.Data.ToSplitString("");
            }
            return rlt;
        }

        public string GetGroupExpression(DMSMObject dmsm)
        {
            var dms = dmsm.ActualValue as List<List<int>>;
            var sb = new StringBuilder();
            // All-positions mode produces text such as 并(在(A,1,2),在(B,3)) for two norms, with 不
            // before each 在 for SM; a single norm gets no 并( wrapper.
            if (this.StandardCount == this.Norms.Count)
            {
                if (this.Norms.Count > 1)
                {
                    sb.Append("并(");
                }
                for (int i = 0; i < dms.Count; i++)
                {
                    if (this.DSType == DMSMType.SM)
                    {
                        sb.Append("不");
                    }
                    sb.Append("在(");
                    sb.Append(this.Norms[i].Name);
                    sb.Append(",");
                    sb.Append(dms[i].ToSplitString(","));
                    sb.Append(")");
                    sb.Append(",");
                }
                // Drops the comma left after the last 在(...) group.
                sb.Remove(sb.Length - 1, 1);
                if (this.Norms.Count > 1)
                {
                    sb.Append(")");
                }
            }
            else
            {
                // Counting mode yields 大等于(相加(在(A,1,2),在(B,3)),2); with one norm the trailing
                // comma is kept and separates the single group from StandardCount, as in
                // 大等于(在(A,1,2),2).
                sb.Append("大等于(");
                if (this.Norms.Count > 1)
                {
                    sb.Append("相加(");
                }
                for (int i = 0; i < dms.Count; i++)
                {
                    if (this.DSType == DMSMType.SM)
                    {
                        sb.Append("不");
                    }
                    sb.Append("在(");
                    sb.Append(this.Norms[i].Name);
                    sb.Append(",");
                    sb.Append(dms[i].ToSplitString(","));
                    sb.Append(")");
                    sb.Append(",");
                }
                if (this.Norms.Count > 1)
                {
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append("),");
                }
                sb.Append(this.StandardCount);
                sb.Append(")");
            }
            return sb.ToString();
        }
        #endregion
        private void Init()
        {
            // The compiled functions read the variables created here, and one cache dictionary is
            // shared while compiling all norms.
            this._dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            var cache = new Dictionary<string, NumberFunction>();
            this._functions = new NumberFunction[this.Norms.Count];
            for (int i = 0; i < this.Norms.Count; i++)
            {
                this._functions[i] = NumberFunction.CreateFunction(
                    CoreApp.Current.CurrentClient.NormManager.GetActualExpression(this.Norms[i])
                    , _dataVaribles, null, cache);
            }
        }
        /// <summary>
        /// Binds the draw, evaluates every norm function, then resets the functions and clears the
        /// variables, so no draw data stays bound between calls.
        /// </summary>
        private int[] GetNormValue(LotteryData data)
        {
            if (_functions == null)
            {
                this.Init();
            }
            // data.Data must hold at least as many numbers as there are variables; variable i
            // takes the i-th number.
            for (int i = 0; i < this._dataVaribles.Length; i++)
            {
                this._dataVaribles[i].Data = data.Data[i];
            }
            var vals = new int[this.Norms.Count];
            for (int i = 0; i < this._functions.Length; i++)
            {
                var val = this._functions[i].GetData();
                // A NaN result is replaced by the norm's MinValue, and the cast to int truncates
                // toward zero, so 3.7 becomes 3.
                if (float.IsNaN(val))
                {
                    val = this.Norms[i].MinValue;
                }
                vals[i] = (int)val;
            }
            foreach (var item in _functions)
            {
                item.ResetData();
            }
            foreach (var item in _dataVaribles)
            {
                item.Data = null;
            }
            return vals;
        }
        /// <summary>
        /// Only valid after GetNormValue has run once, because _functions is built lazily.
        /// </summary>
        public int getFunctionCount()
        {
            return _functions.Length;
        }
    }
}
