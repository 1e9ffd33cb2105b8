/*
 * Turns one draw into one pick per norm, checks those picks against a later draw, and renders them
 * as a condition expression. The constructor fixes Norms, and LoadXml then sets the name, group,
 * type, defaults and StandardCount. GetDMSM and CheckDMSMCorrection both obtain norm values
 * through GetNormValue, which builds the norm functions on first use and shares one set of
 * variables among them. Each call binds a draw to those variables and unbinds it afterwards. The
 * result at index i always belongs to Norms[i], and picks, checks and expressions all depend on
 * that pairing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using taltanor.DataEngine;
using myDataTypeDefi;

namespace taltanor.CP.app
{

    /// <summary>
    /// 精选系列的推荐计划类
    /// </summary>
    public class JXPlan : NotifyPropertyChangedBase, IDataPlan
    {





        /// <summary>
        /// Group name used when the configuration has no Group attribute.
        /// </summary>
        public const string DEFAULT_GROUPNAME = "精选系列";
        private PlanParameter _curParameterCopy;

        /// <summary>
        /// Variables shared by every norm function; they hold one draw's entries only for the
        /// length of a GetNormValue call.
        /// </summary>
        private DataVariable[] _dataVaribles;
        /// <summary>
        /// One function per norm, in Norms order; null until the first GetNormValue call builds
        /// them.
        /// </summary>
        private NumberFunction[] _functions;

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
                // Screening by data range never applies to this plan.
                return false;
            }
        }
        /// <summary>
        /// Stored but not read by GetDMSM, which confines picks only to each norm's own minimum and
        /// maximum.
        /// </summary>
        public List<int> DataDuring { get; set; }
        /// <summary>
        /// The setter is private and nothing in this class assigns it, so it stays null.
        /// </summary>
        public Dictionary<int, string> SourceDataDuring
        {
            get; private set;
        }
        /// <summary>
        /// 计划的显示顺序
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 计划的显示名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 计划的所属组
        /// </summary>
        public string Group { get; private set; }
        /// <summary>
        /// 计划的占位字母
        /// </summary>
        public string Placeholder { get; private set; }
        /// <summary>
        /// 计划的说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Returned by reference through Parameters, so callers can change its contents directly.
        /// </summary>
        private List<PlanParameter> _parameters = new List<PlanParameter>();
        /// <summary>
        /// 计划的相关参数
        /// </summary>
        public List<PlanParameter> Parameters { get { return _parameters; } }
        /// <summary>
        /// 当前使用的参数的复制
        /// </summary>
        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
            set
            {
                // Assigning the value already held raises no change notification.
                if (_curParameterCopy == value)
                    return;
                _curParameterCopy = value;
                RaisePropertyChanged("CurParameterCopy");
            }
        }
        /// <summary>
        /// 计划的相关外码
        /// </summary>
        public List<LotteryDataNorm> Norms { get; private set; }
        /// <summary>
        /// 胆码or杀码
        /// </summary>
        public DMSMType DSType { get; private set; }
        /// <summary>
        /// 胆码or杀码数目的最大值
        /// </summary>
        public int MaxDMSMCount { get; private set; }
        /// <summary>
        /// 胆码or杀码数目的最小值
        /// </summary>
        public int MinDMSMCount { get; private set; }
        /// <summary>
        /// 胆码or杀码数目的默认值
        /// </summary>
        public int DefaultDSCount { get; private set; }
        /// <summary>
        /// 默认周期
        /// </summary>
        public int DefaultCycle { get; private set; }
        /// <summary>
        /// 满足准确率的标准数量
        /// </summary>
        public int StandardCount { get; private set; }


        /// <summary>
        /// Copies the norms into a new list, so later changes to the caller's collection do not
        /// reach Norms; names, type and defaults stay unset until LoadXml runs.
        /// </summary>
        public JXPlan(IEnumerable<LotteryDataNorm> norms)
        {
            Norms = new List<LotteryDataNorm>(norms);
            // One pick per norm, so the count is fixed at 1.
            MaxDMSMCount = 1;
            MinDMSMCount = 1;
        }


        /// <summary>
        /// 加载计划的配置信息
        /// </summary>
        public void LoadXml(XElement config)
        {
            // A null config returns before anything is read, so DSType, StandardCount, Index and
            // DefaultDSCount keep their zero defaults.
            if (config == null)
                return;
            XAttribute dstAttribute = config.Attribute("DSType");
            if (dstAttribute != null)
                DSType = (DMSMType)Convert.ToInt32(dstAttribute.Value);
            XAttribute nameAttribute = config.Attribute("Name");
            if (nameAttribute != null)
                Name = nameAttribute.Value;
            XAttribute groupnNameAttribute = config.Attribute("Group");
            // Unlike Name and Description, which keep their earlier values when their attributes
            // are missing, Group, Placeholder and the numeric settings are reset on every call.
            Group = groupnNameAttribute != null ? groupnNameAttribute.Value : DEFAULT_GROUPNAME;
            XAttribute placeholderAttribute = config.Attribute("Placeholder");
            Placeholder = placeholderAttribute == null ? null : placeholderAttribute.Value;
            XAttribute desAttribute = config.Attribute("Description");
            if (desAttribute != null)
                Description = desAttribute.Value;
            XAttribute dscAttribute = config.Attribute("DefaultDSCount");
            // With the fixed cap of 1 this gives min(10, 2 / 3 + 1) = 1.
            DefaultDSCount = dscAttribute != null ? Convert.ToInt32(dscAttribute.Value) : Math.Min(10, (MaxDMSMCount + 1) / 3 + 1);
            XAttribute dcAttribute = config.Attribute("DefaultCycle");
            DefaultCycle = dcAttribute != null ? Convert.ToInt32(dcAttribute.Value) : 3;
            XAttribute stAttribute = config.Attribute("StandardCount");
            // Defaults to requiring every norm to match.
            StandardCount = stAttribute != null ? Convert.ToInt32(stAttribute.Value) : Norms.Count;
            XAttribute indexAttribute = config.Attribute("Index");
            // A missing Index becomes Int32.MaxValue, placing the plan after every plan that has
            // an Index.
            Index = indexAttribute != null ? Convert.ToInt32(indexAttribute.Value) : Int32.MaxValue;
        }
        /// <summary>
        /// JXPlan的字符串表示取决于它的Name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }


        /// <summary>
        /// 获取计划的胆码或杀码信息，需要指定使用的参数
        /// </summary>
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            // If both the argument and CurParameterCopy are null, reading Modulus on the next
            // lines throws NullReferenceException.
            if (planParameter == null)
                planParameter = CurParameterCopy;
            int[] actualValues = GetNormValue(data);
            int parameterCount = planParameter.Modulus.Length;
            List<int> values = new List<int>(Norms.Count);
            // Picks are kept in norm order because checking and the expression pair picks[i] with
            // norm i.
            for (int i = 0; i < Norms.Count; i++)
            {
                // Negative norm values are made positive before the parameter uses them, e.g. -3
                // becomes 3.
                actualValues[i] = Math.Abs(actualValues[i]);
                // Each norm's own range is passed as ints, so picks for different norms can come
                // from different ranges.
                var action = planParameter.GetNextValue(i, actualValues[i], data.Term, (int)Norms[i].MinValue, (int)Norms[i].MaxValue);
                // The lower neighbour is tried as the loop steps upward. For example, with range
                // 0..9, earlier picks [4] and a candidate of 4, action becomes 5 and action_temp 3
                // is free, so 3 is added.
                var action_temp = action - 1;
                bool found = false;
                // Uses the same up-and-down probing as the group plan, but within each norm's own
                // range and avoiding picks already made for earlier norms.
                while (action > Norms[i].MaxValue || values.Contains(action))
                {
                    action++;
                    if (action_temp >= Norms[i].MinValue && !values.Contains(action_temp))
                    {
                        values.Add(action_temp);
                        found = true;
                        break;
                    }
                    action_temp--;
                    // Throws only when the upward probe is above the maximum and the downward
                    // probe is below the minimum.
                    if (action_temp < Norms[i].MinValue && action > Norms[i].MaxValue)
                    {
                        throw new Exception("获取胆码/杀码时出错：GetDMSM");
                    }
                }
                // A candidate below the norm's minimum never enters the loop, so it is added
                // unchanged.
                if (!found)
                    values.Add(action);
            }
            // The width comes from the largest norm maximum, e.g. 27 gives 2, and is applied to
            // every pick.
            int r_numLen = Norms.Max(x => x.MaxValue).ToString().Length;

            DMSMObject dmsmObj = new DMSMObject();
            List<int> vs = values;
            dmsmObj.ActualValue = vs;
            // The separator is taken from the client setting; the bulk-send form uses it trimmed.
            var presentStr = vs.ToSplitNumberString(r_numLen, CoreApp.Current.CurrentClient.ZhiXuanSplit);
            dmsmObj.PresentString = presentStr;
            var qfStr = vs.ToSplitNumberString(r_numLen, CoreApp.Current.CurrentClient.ZhiXuanSplit.Trim());
            dmsmObj.QunFaString = qfStr;
            // Picks are zero-padded to the common width, e.g. 7 becomes "07" at width 2.
            var strlist = vs.Select(x => x.ToString().PadLeft(r_numLen, '0')).ToList();
            dmsmObj.ValueList = strlist;
            return dmsmObj;
        }

        /// <summary>
        /// 检查某个开奖数据返回的胆码/杀码是否正确
        /// </summary>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            ObjectResult result = new ObjectResult(0, null);
            int[] actualValues = GetNormValue(data);
            // If ActualValue is not a List<int>, the as cast gives null and indexing below throws.
            var actual_list = dmsm.ActualValue as List<int>;

            // When every norm is required, the result is all or nothing: int.MaxValue for a hit
            // and 0 for a miss.
            if (StandardCount == Norms.Count)
            {
                if (DSType == DMSMType.DM)
                {
                    int right_or_false = 1;
                    // Walks one index per norm; the picks list must have at least as many entries,
                    // which GetDMSM provides.
                    for (int i = 0; i < actualValues.Length; i++)
                    {
                        if (actual_list[i] != actualValues[i])
                        {
                            // Backing picks need every position to equal the pick.
                            right_or_false = 0;
                        }
                    }

                    result.Result = right_or_false == 1 ? int.MaxValue : 0;
                }
                else
                {
                    int right_or_false = 1;
                    for (int i = 0; i < actualValues.Length; i++)
                    {
                        // Exclusion picks need no position to equal the pick.
                        if (actual_list[i] == actualValues[i])
                        {
                            right_or_false = 0;
                        }
                    }
                    result.Result = right_or_false == 1 ? int.MaxValue : 0;
                }


            }
            else
            {
                if (DSType == DMSMType.DM)
                {
                    int count = 0;
                    for (int i = 0; i < actualValues.Length; i++)
                    {
                        if (actual_list[i] == actualValues[i])
                        {
                            count++;
                        }
                    }
                    // With a partial threshold, the result is the number of matching positions
                    // when it reaches StandardCount, otherwise 0; e.g. 2 of 3 matching with a
                    // threshold of 2 gives 2.
                    result.Result = count >= StandardCount ? count : 0;
                }
                else
                {
                    // Counts positions where the draw avoids the pick. For example, picks [1,5,8]
                    // against values [1,5,2] with a threshold of 2 give a count of 1, so the
                    // result is 0.
                    int count = 0;
                    for (int i = 0; i < actualValues.Length; i++)
                    {
                        if ((actual_list[i] != actualValues[i]))
                        {
                            count++;
                        }
                    }
                    result.Result = count >= StandardCount ? count : 0;
                }


            }

            // The drawn numbers are stored for display, joined directly for one-character numbers
            // and space-separated otherwise.
            result.Data = CoreApp.Current.CurrentLotteryInfo.NumberStringLen <= 1 ? data.Data.ToSplitString("") : data.Data.Select(x => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            return result;
        }

        /// <summary>
        /// 获取计划的内部计算表达式
        /// </summary>
        public string GetGroupExpression(DMSMObject dmsm)
        {
            // Each pick is paired with Norms[i] by index, so this list must be in norm order and
            // hold one entry per norm.
            var nums = dmsm.ActualValue as List<int>;
            StringBuilder builder = new StringBuilder();

            if (StandardCount == Norms.Count)
            {
                // A single norm gets a bare clause with no conjunction wrapper.
                if (Norms.Count > 1)
                {
                    builder.Append("并(");
                }
                for (int i = 0; i < nums.Count; i++)
                {
                    if (DSType == DMSMType.SM)
                        builder.Append("不");
                    // For norms A and B with picks 3 and 7, a backing plan gives
                    // "并(等于(A,3),等于(B,7))" and an exclusion plan gives "并(不等于(A,3),不等于(B,7))".
                    builder.Append("等于(");
                    builder.Append(Norms[i].Name);
                    builder.Append(",");
                    builder.Append(nums[i]);
                    builder.Append(")");
                    builder.Append(",");
                }
                // Drops the comma after the last clause.
                builder.Remove(builder.Length - 1, 1);

                if (Norms.Count > 1)
                    builder.Append(")");
            }
            else
            {
                // Counts the clauses that hold and requires at least StandardCount of them.
                builder.Append("大等于(相加(");

                // For three norms with a threshold of 2, this builds
                // "大等于(相加(等于(A,1),等于(B,5),等于(C,8)),2)".
                for (int i = 0; i < nums.Count; i++)
                {
                    if (DSType == DMSMType.SM)
                        builder.Append("不");
                    builder.Append("等于(");
                    builder.Append(Norms[i].Name);
                    builder.Append(",");
                    builder.Append(nums[i]);
                    builder.Append(")");
                    builder.Append(",");
                }
                builder.Remove(builder.Length - 1, 1);
                // Closes the sum before the threshold is appended as the second argument.
                builder.Append(")");
                builder.Append(",");
                builder.Append(StandardCount);

                builder.Append(")");
            }
            return builder.ToString();
        }





        private void Init()
        {
            // All norm expressions are compiled against the same variable array and share one
            // dictionary of special functions.
            _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            var specialFuncs = new Dictionary<string, NumberFunction>();
            _functions = new NumberFunction[Norms.Count];
            for (int i = 0; i < Norms.Count; i++)
            {
                _functions[i] = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]),
                    _dataVaribles, null, specialFuncs);
            }
        }

        private int[] GetNormValue(LotteryData data)
        {
            // The first call requires CoreApp.Current.CurrentClient to be available so that Init
            // can build the functions.
            if (_functions == null) Init();
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                // Binds variables to draw entries by position, so the draw needs at least as many
                // entries as there are variables.
                _dataVaribles[i].Data = data.Data[i];
            }
            int[] result = new int[Norms.Count];
            for (int i = 0; i < _functions.Length; i++)
            {
                float value = _functions[i].GetData();
                // A NaN falls back to the norm's minimum; other values are truncated, e.g. 3.7
                // becomes 3.
                if (float.IsNaN(value))
                {
                    value = Norms[i].MinValue;
                }
                result[i] = (int)value;
            }
            // Resets function state and clears the bound draw so that nothing carries over into
            // the next evaluation.
            foreach (var func in _functions)
            {
                func.ResetData();
            }
            foreach (var v in _dataVaribles)
            {
                v.Data = null;
            }
            return result;
        }

        /// <summary>
        /// 此方法为接口实现方法而填补 并不会被用到
        /// </summary>
        public int getFunctionCount()
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
