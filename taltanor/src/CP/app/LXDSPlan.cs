/*
 * Two plan types turn one LotteryData entry into a generated number set (a DMSMObject), later test
 * an entry against that set, and build a rule expression from it. LXDSPlan evaluates one compiled
 * function per norm over the entry's numbers and derives one list per norm position. MCPlan
 * instead finds where its KeyNumbers sit in the entry and derives a single sorted list. In both,
 * LoadXml must run after construction. GetDMSM stores an ActualValue that CheckDMSMCorrection and
 * GetGroupExpression cast back, and each raw candidate comes from PlanParameter.GetNextValue
 * before a probing step moves it to an unused in-range value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using taltanor.DataEngine;
using System.Xml.Linq;

namespace taltanor.CP.app
{
    using myDataTypeDefi;

    /// <summary>
    /// 连续定杀的方案
    /// </summary>
    public class LXDSPlan : NotifyPropertyChangedBase, IDataPlan
    {
        /// <summary>
        /// Keeps its own copy of the norms and sets MaxDMSMCount to the smallest Max−Min span among
        /// them; e.g. spans 0–9 and 1–6 give min(9, 5) = 5. With no norms the value stays
        /// int.MaxValue. MinDMSMCount is fixed at 1.
        /// </summary>
        public LXDSPlan(IEnumerable<LotteryDataNorm> norms)
        {
            Norms = new List<LotteryDataNorm>(norms);

            int min = int.MaxValue;
            foreach (LotteryDataNorm item in norms)
            {
                min = Math.Min(min, (int)item.MaxValue - (int)item.MinValue);
            }
            MaxDMSMCount = min;
            MinDMSMCount = 1;
        }

        /// <summary>
        /// Call after the constructor, because the Count and DefaultDSCount fallbacks read Norms
        /// and MaxDMSMCount. A null element changes nothing. A missing DSType, Name or Description
        /// keeps its current value, while Placeholder, Group, DefaultDSCount, DefaultCycle, Index
        /// and Count fall back to defaults. Numeric attributes go through Convert.ToInt32, which
        /// throws on non-numeric text.
        /// </summary>
        public void LoadXml(XElement config)
        {
            if (config == null)
            {
                return;
            }
            var tXAttribute = config.Attribute("DSType");
            if (tXAttribute != null)
            {
                // The integer is cast straight to the enum, so a number matching no DMSMType
                // member is still stored.
                DSType = (DMSMType)Convert.ToInt32(tXAttribute.Value);
            }
            tXAttribute = config.Attribute("Name");
            if (tXAttribute != null)
            {
                Name = tXAttribute.Value;
            }
            tXAttribute = config.Attribute("Placeholder");
            if (tXAttribute != null)
            {
                Placeholder = tXAttribute.Value;
            }
            else
            {
                Placeholder = null;
            }
            tXAttribute = config.Attribute("Group");
            if (tXAttribute != null)
            {
                Group = tXAttribute.Value;
            }
            else
            {
                Group = DEFAULT_GROUPNAME;
            }
            tXAttribute = config.Attribute("Description");
            if (tXAttribute != null)
            {
                Description = tXAttribute.Value;
            }
            tXAttribute = config.Attribute("DefaultDSCount");
            if (tXAttribute != null)
            {
                DefaultDSCount = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                // The fallback is a third of the span plus one, capped at 10: MaxDMSMCount 9 gives
                // 10/3+1 = 4, and MaxDMSMCount 35 gives 36/3+1 = 13, which is capped to 10.
                DefaultDSCount = Math.Min(10, ((MaxDMSMCount + 1) / 3 + 1));
            }
            tXAttribute = config.Attribute("DefaultCycle");
            if (tXAttribute != null)
            {
                DefaultCycle = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                DefaultCycle = 3;
            }
            tXAttribute = config.Attribute("Index");
            if (tXAttribute != null)
            {
                Index = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                // Plans without an Index carry int.MaxValue, so PlanComparer places them after
                // indexed plans of the same group and DSType.
                Index = int.MaxValue;
            }
            tXAttribute = config.Attribute("Count");
            if (tXAttribute != null)
            {
                Count = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                // By default one list is made for every norm but the last, which leaves two window
                // offsets for CheckDMSMCorrection and GetGroupExpression; e.g. 4 norms give Count
                // 3, with windows starting at norms 0 and 1.
                Count = Norms.Count - 1;
            }
        }
        public const string DEFAULT_GROUPNAME = "连续定杀系列";
        public bool IsCustomPlan { get { return false; } }
        public bool CanScreenDataDuring { get { return false; } }
        public List<int> DataDuring { get; set; }
        public Dictionary<int, string> SourceDataDuring { get; private set; }
        public int Index { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 胆码，杀码中使用的占位符
        /// </summary>
        public string Placeholder { get; private set; }
        /// <summary>
        /// 分组
        /// </summary>
        public string Group { get; private set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 定制方案参数
        /// </summary>
        List<PlanParameter> _parameters = new List<PlanParameter>();
        /// <summary>
        /// 定制方案参数
        /// </summary>
        public List<PlanParameter> Parameters { get { return _parameters; } }

        PlanParameter _curParameterCopy = null;
        /// <summary>
        /// A change notification is raised only when the new reference differs by ==. GetDMSM falls
        /// back to this value when it is passed null.
        /// </summary>
        public PlanParameter CurParameterCopy
        {
            get
            { return _curParameterCopy; }
            set
            {
                if (_curParameterCopy == value)
                    return;

                _curParameterCopy = value;
                this.RaisePropertyChanged("CurParameterCopy");
            }
        }

        /// <summary>
        /// 计划中使用的指标
        /// </summary>
        public List<LotteryDataNorm> Norms { get; private set; }

        public DMSMType DSType { get; private set; }

        /// <summary>
        /// 本计划任务容许生产的最大杀码/胆码个数
        /// </summary>
        public int MaxDMSMCount { get; private set; }

        /// <summary>
        /// 本计划任务容许生产的最小杀码/胆码个数
        /// </summary>
        public int MinDMSMCount { get; private set; }
        /// <summary>
        /// 默认的杀码/胆码个数
        /// </summary>
        public int DefaultDSCount { get; private set; }
        /// <summary>
        /// 方案的循环期
        /// </summary>
        public int DefaultCycle { get; private set; }

        /// <summary>
        /// 可在投注中查看和修改的计划个数
        /// </summary>
        public int Count { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Builds Count lists. List i holds planParameter.DMSMCount distinct values inside norm i's
        /// range, derived from that norm's value for this entry. When planParameter is null,
        /// CurParameterCopy is used, so one of the two must be set. The object carries the lists as
        /// ActualValue (List&lt;List&lt;int&gt;&gt;), zero-padded strings in ValueList, and two
        /// joined display strings.
        /// </summary>
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            if (planParameter == null)
            {
                planParameter = CurParameterCopy;
            }
            int[] normValues = GetNormValue(data);

            List<List<int>> all = new List<List<int>>(Count);
            for (int i = 0; i < Count; i++)
            {
                List<int> values = new List<int>(planParameter.DMSMCount);
                for (int j = 0; j < planParameter.DMSMCount; j++)
                {
                    // Negative norm values are made positive before being passed on. Repeating
                    // this for each j has the same effect every time.
                    normValues[i] = Math.Abs(normValues[i]);
                    // GetNextValue receives the slot index j, the norm value, the term and the
                    // norm's bounds, and returns the raw candidate that the probing below adjusts.
                    int number = planParameter.GetNextValue(j, normValues[i], data.Term, (int)Norms[i].MinValue, (int)Norms[i].MaxValue);

                    {
                        // Probing runs while the candidate is above the max or already taken. Each
                        // round steps left up by one, then tests right, which starts one below the
                        // candidate, and takes it if it is in range and unused; otherwise right
                        // moves down. E.g. with range 0–9, values {3} and candidate 3: left
                        // becomes 4, right 2 is free, so 2 is chosen before 4 is ever tried.
                        int left = number; int right = number - 1;
                        while (left > Norms[i].MaxValue || values.Contains(left))
                        {
                            left++;
                            if (right >= Norms[i].MinValue && !values.Contains(right))
                            {
                                number = right;
                                values.Add(number);
                                // The right-hand value is added here, and the jump skips the Add
                                // below, so each slot adds exactly one value.
                                goto END_OF_WHILE;
                            }
                            right--;
                            // This throws only when right has dropped below the minimum and left
                            // has passed the maximum, meaning every in-range value is already
                            // used, as happens when DMSMCount exceeds the norm's range size.
                            if (right < Norms[i].MinValue && left > Norms[i].MaxValue)
                            {
                                throw new Exception("获取胆码/杀码时出错：GetDMSM");
                            }
                        }
                        // Reached when left leaves the loop: it is neither above the max nor
                        // already taken.
                        number = left;
                    }
                    values.Add(number);
                END_OF_WHILE:
                    continue;
                }
                all.Add(values);
            }
            DMSMObject dmsm = new DMSMObject();
            dmsm.ValueList = new List<string>();
            List<string> tempStringList = new List<string>(all.Count);
            for (int i = 0; i < all.Count; i++)
            {
                // The pad width is the digit count of the norm's MaxValue: a max of 10 gives width
                // 2, so 3 becomes "03". A space separator is passed for multi-digit ranges and an
                // empty one otherwise.
                int numLen = Norms[i].MaxValue.ToString().Length;
                tempStringList.Add(all[i].ToSplitNumberString(numLen, numLen > 1 ? " " : ""));
                dmsm.ValueList.AddRange(all[i].Select(x => x.ToString().PadLeft(numLen, '0')));
            }
            dmsm.ActualValue = all;
            // PresentString joins the per-norm strings with the current client's ZhiXuanSplit;
            // QunFaString uses that separator with its surrounding whitespace trimmed.
            dmsm.PresentString = tempStringList.ToSplitString(CoreApp.Current.CurrentClient.ZhiXuanSplit);
            dmsm.QunFaString = tempStringList.ToSplitString(CoreApp.Current.CurrentClient.ZhiXuanSplit.Trim());
            return dmsm;
        }

        /// <summary>
        /// 预计杀/胆的修正
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dmsm"></param>
        /// <returns>校验结果</returns>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            // Only DM plans are checked; any other DSType throws. The lists act as a window slid
            // over the norm values, and position k of the window must occur in list k. E.g. norm
            // values [2,5,7] with lists [[2],[5,6]] match at offset 0, so Result is int.MaxValue;
            // no match at any offset leaves 0.
            ObjectResult result = new ObjectResult(0, null, null, null);
            int[] normValues = GetNormValue(data);
            // ActualValue must be the List<List<int>> made by GetDMSM; any other type casts to
            // null.
            var tempDMSM = dmsm.ActualValue as List<List<int>>;
            if (DSType == DMSMType.DM)
            {
                // 遍历
                int j = 0;
                for (int i = 0; i <= normValues.Length - tempDMSM.Count; i++)
                {
                    int check = 1;
                    for (int k = 0; k < tempDMSM.Count; k++)
                    {
                        if (!tempDMSM[k].Contains(normValues[i + k]))
                        {
                            check = 0; break;
                        }
                    }
                    if (check == 1)
                    {
                        j = 1; break;
                    }
                }
                result.Result = j == 1 ? int.MaxValue : 0;
                // Data is the entry's numbers as text: they are passed with NumberStringLen and a
                // space when the lottery's numbers are longer than one character, and joined with
                // an empty separator otherwise.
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
            else
            {
                throw new Exception("不支持连续计划类杀码");
            }
        }
        /// <summary>
        /// 杀码时的分组
        /// </summary>
        /// <param name="dmsm"></param>
        /// <returns></returns>
        public string GetGroupExpression(DMSMObject dmsm)
        {
            // One 并(...) clause is built for each window offset j. Each clause pairs lists 0..n−1
            // with norms j..j+n−1 as 在(norm name, values) terms, and several clauses are wrapped
            // in 或(...). E.g. norms A, B, C with two lists give
            // 或(并(在(A,…),在(B,…)),并(在(B,…),在(C,…))). When list and norm counts match, one 并 clause
            // is produced with no 或 wrapper.
            List<List<int>> tempStringList = dmsm.ActualValue as List<List<int>>;
            StringBuilder result = new StringBuilder();
            if (tempStringList.Count < Norms.Count)
                result.Append("或(");
            for (int j = 0; j <= Norms.Count - tempStringList.Count; j++)
            {
                result.Append("并(");
                for (int i = 0; i < tempStringList.Count; i++)
                {
                    // SM plans throw as soon as the first term is built, as in
                    // CheckDMSMCorrection, so only DM plans yield an expression.
                    if (DSType == DMSMType.SM)
                    {
                        throw new Exception("不支持连续计划类杀码");
                    }
                    else
                    {
                        result.Append("在(");
                    }
                    result.Append(Norms[j + i].Name);
                    result.Append(",");
                    result.Append(tempStringList[i].ToSplitString(","));
                    result.Append(")");
                    result.Append(",");
                }
                // Each Remove drops the trailing comma left after the last appended item before
                // the bracket is closed.
                result.Remove(result.Length - 1, 1);
                result.Append(")");
                result.Append(",");
            }
            result.Remove(result.Length - 1, 1);
            if (tempStringList.Count < Norms.Count)
                result.Append(")");
            return result.ToString();
        }

        /// <summary>
        /// Creates a fresh set of basic variables and compiles one function per norm from its
        /// actual expression, all bound to those variables. The same dictionary instance is passed
        /// to every CreateFunction call.
        /// </summary>
        private void Init()
        {
            _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            Dictionary<string, NumberFunction> temp = new Dictionary<string, NumberFunction>();
            _functions = new NumberFunction[Norms.Count];
            for (int i = 0; i < Norms.Count; i++)
            {
                _functions[i] = NumberFunction.CreateFunction(
                    CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]), _dataVaribles, null, temp);
            }
        }

        /// <summary>
        /// Built lazily by Init on the first GetNormValue call and reused afterwards; _functions[i]
        /// belongs to Norms[i].
        /// </summary>
        DataVariable[] _dataVaribles;
        NumberFunction[] _functions;

        /// <summary>
        /// 获取与计划相关的指标值
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private int[] GetNormValue(LotteryData data)
        {
            if (_functions == null)
            {
                Init();
            }
            // Variable i is fed the entry's i-th item, so data.Data needs at least as many items
            // as there are variables.
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                _dataVaribles[i].Data = data.Data[i];
            }
            int[] result = new int[Norms.Count];
            for (int j = 0; j < _functions.Length; j++)
            {
                // The float result is truncated toward zero by the int cast below, e.g. 3.7
                // becomes 3.
                float number = _functions[j].GetData();
                // 枚举类指标遇到float.NaN直接等于指标的最小值
                if (float.IsNaN(number))
                {
                    number = this.Norms[j].MinValue;
                }
                result[j] = (int)number;
            }
            // Functions are reset and variables unbound after evaluation, so nothing from this
            // entry carries into the next call.
            foreach (var item in _functions)
            {
                item.ResetData();
            }
            foreach (var item in _dataVaribles)
            {
                item.Data = null;
            }

            return result;
        }

        /// <summary>
        /// Valid only after GetNormValue has run once, since _functions stays null until then.
        /// </summary>
        public int getFunctionCount()
        {
            return _functions.Length;
        }

    }

    /// <summary>
    /// 名次的方案
    /// </summary>
    public class MCPlan : NotifyPropertyChangedBase, IDataPlan
    {
        public const string DEFAULT_GROUPNAME = "名次系列";
        public bool IsCustomPlan { get { return false; } }
        /// <summary>
        /// True only when the range spans at least three numbers. Before LoadXml the bounds are
        /// still double.MaxValue and double.MinValue, so this is false.
        /// </summary>
        public bool CanScreenDataDuring { get { return _maxValue - _minValue > 1d; } }
        List<int> _dataDuring;
        /// <summary>
        /// 在投注中选取的注码的集合
        /// </summary>
        public List<int> DataDuring
        {
            get { return _dataDuring; }
            // Assigning a selection limits MaxDMSMCount to one less than its size, e.g. 6 chosen
            // numbers allow at most 5; assigning null restores the full range span.
            set
            {
                _dataDuring = value;
                if (_dataDuring == null)
                {
                    MaxDMSMCount = (int)_maxValue - (int)_minValue;
                }
                else
                {
                    MaxDMSMCount = _dataDuring.Count - 1;
                }
            }
        }

        Dictionary<int, string> _sourceDataDuring;
        /// <summary>
        /// 没有删减的注码合集
        /// </summary>
        public Dictionary<int, string> SourceDataDuring
        {
            // Built on first read from the lottery's NumberInfos over [min, max] and cached
            // afterwards. It therefore needs LoadXml to have set the bounds first, and it is not
            // rebuilt if they later change.
            get
            {
                if (_sourceDataDuring == null)
                {
                    _sourceDataDuring = new Dictionary<int, string>();
                    for (int i = (int)_minValue; i <= _maxValue; i++)
                    {
                        _sourceDataDuring.Add(i, CoreApp.Current.CurrentLotteryInfo.NumberInfos[i].Name);
                    }
                }
                return _sourceDataDuring;
            }
        }

        public int Index { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 分组
        /// </summary>
        public string Group { get; private set; }

        /// <summary>
        /// 占位符
        /// </summary>
        public string Placeholder { get; private set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 定制方案参数
        /// </summary>
        List<PlanParameter> _parameters = new List<PlanParameter>();
        /// <summary>
        /// 定制方案参数
        /// </summary>
        public List<PlanParameter> Parameters { get { return _parameters; } }

        PlanParameter _curParameterCopy = null;
        public PlanParameter CurParameterCopy
        {
            get
            { return _curParameterCopy; }
            set
            {
                if (_curParameterCopy == value)
                    return;

                _curParameterCopy = value;
                this.RaisePropertyChanged("CurParameterCopy");
            }
        }

        /// <summary>
        /// 与生成杀码/胆码相关的号码
        /// </summary>
        public List<int> KeyNumbers { get; private set; }

        public DMSMType DSType { get; private set; }

        /// <summary>
        /// The range bounds are doubles. LoadXml sets them to 0 and NumberInfos.Count − 1, e.g. 10
        /// numbers give 0–9.
        /// </summary>
        double _minValue = double.MaxValue;
        double _maxValue = double.MinValue;

        /// <summary>
        /// 本计划任务容许生产的最大杀码/胆码个数
        /// </summary>
        public int MaxDMSMCount { get; private set; }

        /// <summary>
        /// 本计划任务容许生产的最小杀码/胆码个数
        /// </summary>
        public int MinDMSMCount { get; private set; }

        /// <summary>
        /// 默认的杀码/胆码个数
        /// </summary>
        public int DefaultDSCount { get; private set; }
        /// <summary>
        /// 方案的循环期
        /// </summary>
        public int DefaultCycle { get; private set; }
        /// <summary>
        /// 标准杀码个数
        /// </summary>
        public int StandardCount { get; private set; }
        /// <summary>
        /// 显示命中个数
        /// </summary>
        public bool ShowRightCount { get; private set; }

        /// <summary>
        /// The KeyNumbers attribute must be present, because its Value is read without a null
        /// check. The bounds and MaxDMSMCount are set before the DefaultDSCount fallback uses them.
        /// DSType is read before StandardCount because that value's default and MinDMSMCount depend
        /// on the type.
        /// </summary>
        public void LoadXml(XElement config)
        {
            if (config == null)
            {
                return;
            }
            var tXAttribute = config.Attribute("KeyNumbers");
            // Key numbers are comma-separated with empty entries dropped, so "2,,5" gives [2,5]; a
            // non-numeric part makes Convert.ToInt32 throw.
            KeyNumbers = new List<int>(from x in tXAttribute.Value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                                       select Convert.ToInt32(x));
            _minValue = 0;
            _maxValue = CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count - 1;
            MaxDMSMCount = (int)_maxValue - (int)_minValue;
            MinDMSMCount = 1;
            tXAttribute = config.Attribute("DSType");
            if (tXAttribute != null)
            {
                DSType = (DMSMType)Convert.ToInt32(tXAttribute.Value);
            }
            tXAttribute = config.Attribute("Name");
            if (tXAttribute != null)
            {
                Name = tXAttribute.Value;
            }
            tXAttribute = config.Attribute("Placeholder");
            if (tXAttribute != null)
            {
                Placeholder = tXAttribute.Value;
            }
            else
            {
                Placeholder = null;
            }
            tXAttribute = config.Attribute("Group");
            if (tXAttribute != null)
            {
                Group = tXAttribute.Value;
            }
            else
            {
                Group = DEFAULT_GROUPNAME;
            }
            tXAttribute = config.Attribute("Description");
            if (tXAttribute != null)
            {
                Description = tXAttribute.Value;
            }
            tXAttribute = config.Attribute("DefaultDSCount");
            if (tXAttribute != null)
            {
                DefaultDSCount = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                // E.g. with 10 numbers MaxDMSMCount is 9, so the fallback is 10/3+1 = 4.
                DefaultDSCount = Math.Min(10, ((MaxDMSMCount + 1) / 3 + 1));
            }
            tXAttribute = config.Attribute("DefaultCycle");
            if (tXAttribute != null)
            {
                DefaultCycle = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                DefaultCycle = 3;
            }
            tXAttribute = config.Attribute("StandardCount");
            // DM plans default StandardCount to 1 and require at least that many generated values.
            // Other types default it to the number of key numbers and allow a single value.
            if (DSType == DMSMType.DM)
            {
                if (tXAttribute != null)
                {
                    StandardCount = Convert.ToInt32(tXAttribute.Value);
                }
                else
                {
                    StandardCount = 1;
                }
                MinDMSMCount = StandardCount;
            }
            else
            {
                if (tXAttribute != null)
                {
                    StandardCount = Convert.ToInt32(tXAttribute.Value);
                }
                else
                {
                    StandardCount = KeyNumbers.Count;
                }
                MinDMSMCount = 1;
            }
            tXAttribute = config.Attribute("Index");
            if (tXAttribute != null)
            {
                Index = Convert.ToInt32(tXAttribute.Value);
            }
            else
            {
                Index = int.MaxValue;
            }
            tXAttribute = config.Attribute("ShowRightCount");
            if (tXAttribute != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws on
                // other text.
                ShowRightCount = Convert.ToBoolean(tXAttribute.Value);
            }
            else
            {
                ShowRightCount = false;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Produces planParameter.DMSMCount distinct numbers, each derived from the positions of
        /// all key numbers in the entry, then sorts them. CurParameterCopy stands in for a null
        /// planParameter.
        /// </summary>
        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            if (planParameter == null)
            {
                planParameter = CurParameterCopy;
            }
            int[] normValues = GetNormValue(data);

            List<int> result = new List<int>(planParameter.DMSMCount);
            for (int i = 0; i < planParameter.DMSMCount; i++)
            {
                int[] tempValues = new int[KeyNumbers.Count];
                for (int j = 0; j < KeyNumbers.Count; j++)
                {
                    // A key number absent from the entry has position −1, which becomes 1 here.
                    normValues[j] = Math.Abs(normValues[j]);
                    tempValues[j] = planParameter.GetNextValue(i, normValues[j], data.Term, (int)_minValue, (int)_maxValue);
                }
                // The candidates for slot i are summed and wrapped into the range: bounds 0–9 with
                // candidates 4 and 8 give 12 % 10 + 0 = 2.
                int number = (int)(tempValues.Sum() % (_maxValue - _minValue + 1d) + _minValue);

                // Without a selection, probing works as in LXDSPlan: step left up, prefer an
                // unused value below on the right, and throw once both sides leave [min, max].
                if (DataDuring == null)
                {
                    int left = number; int right = number - 1;
                    while (left > _maxValue || result.Contains(left))
                    {
                        left++;
                        if (right >= _minValue && !result.Contains(right))
                        {
                            number = right;
                            goto OKGo;
                        }
                        right--;
                        if (right < _minValue && left > _maxValue)
                        {
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    number = left;
                }
                else
                {
                    // With a selection, a value is accepted only if DataDuring contains it and it
                    // is unused. The min/max test still ends the search, so a selection with no
                    // unused member throws.
                    int left = number;
                    int right = number - 1;
                    while (!DataDuring.Contains(left) || result.Contains(left))
                    {
                        left++;
                        if (DataDuring.Contains(right) && !result.Contains(right))
                        {
                            number = right;
                            goto OKGo;
                        }
                        right--;
                        if (right < _minValue && left > _maxValue)
                        {
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    number = left;
                }
            // The loop exit and both goto paths land here, adding exactly one value per slot.
            OKGo:
                result.Add(number);
            }
            DMSMObject dmsm = new DMSMObject();
            // Values are sorted ascending before storing, so ActualValue, ValueList and both
            // strings follow numeric order. ValueList maps each number to its NumberInfos name
            // through SourceDataDuring.
            result = result.OrderBy(x => x).ToList();
            dmsm.ActualValue = result;

            dmsm.ValueList = result.Select(x => SourceDataDuring[x]).ToList();
            dmsm.PresentString = dmsm.ValueList.ToSplitString(" ");
            // QunFaString is the same space-joined text as PresentString.
            dmsm.QunFaString = dmsm.PresentString;

            return dmsm;
        }

        /// <summary>
        /// 预计杀/胆的修正
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dmsm"></param>
        /// <returns>校验结果</returns>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            // Here normValues are the entry positions of each key number (−1 when absent), tested
            // against the sorted ActualValue list. DM plans count positions inside the list; other
            // types count positions outside it.
            int[] normValues = GetNormValue(data);
            ObjectResult result = new ObjectResult(0, null, null, null);
            var tempDMSM = dmsm.ActualValue as List<int>;
            int resultCount = 0;
            // Without ShowRightCount, counting stops at StandardCount, and Result is int.MaxValue
            // if it was reached and 0 otherwise. E.g. DM, StandardCount 2, positions [0,4,7] and
            // list [0,4]: the count reaches 2, so the entry is a hit.
            if (!ShowRightCount)
            {
                if (DSType == DMSMType.DM)
                {
                    foreach (int item in normValues)
                    {
                        if (tempDMSM.Contains(item))
                        {
                            resultCount++;
                            if (resultCount == StandardCount)
                                break;
                        }
                    }
                }
                else
                {
                    foreach (int item in normValues)
                    {
                        if (!tempDMSM.Contains(item))
                        {
                            resultCount++;
                            if (resultCount == StandardCount)
                                break;
                        }
                    }
                }
                result.Result = resultCount == StandardCount ? int.MaxValue : 0;
            }
            else
            {
                // With ShowRightCount every key is counted, and Result is the count itself when it
                // reaches StandardCount, otherwise 0; e.g. 3 matches with StandardCount 2 give 3.
                if (DSType == DMSMType.DM)
                {
                    foreach (int item in normValues)
                    {
                        if (tempDMSM.Contains(item))
                        {
                            resultCount++;
                        }
                    }
                }
                else
                {
                    foreach (int item in normValues)
                    {
                        if (!tempDMSM.Contains(item))
                        {
                            resultCount++;
                        }
                    }
                }
                result.Result = resultCount >= StandardCount ? resultCount : 0;
            }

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

        public string GetGroupExpression(DMSMObject dmsm)
        {
            // Builds from the display names in ValueList, not from the numbers. DM with
            // StandardCount 1 gives one 在(key, names) term per key, wrapped in 或 when there are
            // several keys. Other DM counts wrap the terms in 相加 inside 大等于(…, StandardCount).
            List<string> tempStringList = dmsm.ValueList;
            StringBuilder result = new StringBuilder();
            if (DSType == DMSMType.DM)
            {
                if (StandardCount == 1)
                {
                    if (KeyNumbers.Count > 1)
                        result.Append("或(");
                    for (int i = 0; i < KeyNumbers.Count; i++)
                    {
                        result.Append("在(");
                        result.Append(KeyNumbers[i]);
                        result.Append(",");
                        result.Append(tempStringList.ToSplitString(","));
                        result.Append(")");
                        result.Append(",");
                    }
                    result.Remove(result.Length - 1, 1);
                    if (KeyNumbers.Count > 1)
                        result.Append(")");
                }
                else
                {
                    result.Append("大等于(");
                    result.Append("相加(");
                    for (int i = 0; i < KeyNumbers.Count; i++)
                    {
                        result.Append("在(");
                        result.Append(KeyNumbers[i]);
                        result.Append(",");
                        result.Append(tempStringList.ToSplitString(","));
                        result.Append(")");
                        result.Append(",");
                    }
                    result.Remove(result.Length - 1, 1);
                    result.Append(")");
                    result.Append(",");
                    result.Append(StandardCount);
                    result.Append(")");
                }
            }
            else
            {
                // Non-DM plans use 不在 terms, joined by 并 when StandardCount equals the key count
                // and otherwise wrapped in the same 大等于/相加 form; e.g. keys [1,2] with
                // StandardCount 2 give 并(不在(1,…),不在(2,…)).
                if (StandardCount == KeyNumbers.Count)
                {
                    result.Append("并(");
                    for (int i = 0; i < KeyNumbers.Count; i++)
                    {
                        result.Append("不在(");
                        result.Append(KeyNumbers[i]);
                        result.Append(",");
                        result.Append(tempStringList.ToSplitString(","));
                        result.Append(")");
                        result.Append(",");
                    }
                    result.Remove(result.Length - 1, 1);
                    result.Append(")");
                }
                else
                {
                    result.Append("大等于(");
                    result.Append("相加(");
                    for (int i = 0; i < KeyNumbers.Count; i++)
                    {
                        result.Append("不在(");
                        result.Append(KeyNumbers[i]);
                        result.Append(",");
                        result.Append(tempStringList.ToSplitString(","));
                        result.Append(")");
                        result.Append(",");
                    }
                    result.Remove(result.Length - 1, 1);
                    result.Append(")");
                    result.Append(",");
                    result.Append(StandardCount);
                    result.Append(")");
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// 计划中使用的指标
        /// </summary>
        public List<LotteryDataNorm> Norms { get; private set; }

        /// <summary>
        /// Compiles one function per norm the same way as LXDSPlan.Init.
        /// </summary>
        private void Init()
        {
            _dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            Dictionary<string, NumberFunction> temp = new Dictionary<string, NumberFunction>();
            _functions = new NumberFunction[Norms.Count];
            for (int i = 0; i < Norms.Count; i++)
            {
                _functions[i] = NumberFunction.CreateFunction(
                    CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]), _dataVaribles, null, temp);
            }
        }

        DataVariable[] _dataVaribles;
        NumberFunction[] _functions;

        /// <summary>
        /// 获取与计划相关的指标值
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private int[] GetNormValue(LotteryData data)
        {
            // Functions are compiled only when Norms is set, and the positions below do not use
            // them. Each key number maps to the index of its first occurrence in data.Data, or −1
            // when absent: values [3,7,1] with keys [7,5] give [1,−1].
            if (_functions == null && Norms != null)
            {
                Init();
            }
            int[] result = new int[KeyNumbers.Count];
            for (int i = 0; i < KeyNumbers.Count; i++)
            {
                result[i] = -1;
                for (int j = 0; j < data.Data.Length; j++)
                {
                    if (data.Data[j].Value == KeyNumbers[i])
                    {
                        result[i] = j;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Valid only after Init has built _functions.
        /// </summary>
        public int getFunctionCount()
        {
            return _functions.Length;
        }

    }
}
