/*
 * Picks a set of distinct numbers from the shared range of several lottery norms, labelled by
 * DSType, and checks a drawing against such a set. The constructor fixes that range from the
 * norms' minima and maxima. LoadXml then fills display fields, plus the default and minimum counts
 * that depend on the range. GetDMSM and CheckDMSMCorrection both call GetNormValue, which builds
 * one NumberFunction per norm on first use and runs them against a drawing. GetGroupExpression
 * turns a picked set into an expression string. LoadXml should run after construction, since its
 * default count reads MaxDMSMCount, and CurParameterCopy must be set before GetDMSM is called with
 * a null parameter.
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
    public class GSPlan : NotifyPropertyChangedBase, IDataPlan
    {

        public const string DEFAULT_GROUPNAME = "组选系列";

        private List<PlanParameter> _parameters = new List<PlanParameter>();
        /// <summary>
        /// 一般外码的最小值
        /// </summary>
        private double _minValue = double.MaxValue;
        /// <summary>
        /// 一般外码的最大值
        /// </summary>
        private double _maxValue = double.MinValue;

        private PlanParameter _curParameterCopy;


        /// <summary>
        /// One variable per drawing position, shared by all compiled functions; GetNormValue fills
        /// it before evaluation and clears it afterwards.
        /// </summary>
        private DataVariable[] _dataVaribles;
        /// <summary>
        /// Holds one compiled function per norm, in Norms order; it stays null until Init runs on
        /// the first GetNormValue call.
        /// </summary>
        private NumberFunction[] _functions;
        private List<int> _dataDuring = null;
        private Dictionary<int, string> _sourceDataDuring = null;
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
                // True only when the range covers more than two values, e.g. min 0 and max 9 give
                // 9 > 1, while min 0 and max 1 give false.
                return _maxValue - _minValue > 1;
            }
        }

        public List<int> DataDuring
        {
            get
            {
                return _dataDuring;
            }
            set
            {
                _dataDuring = value;
                // A null list restores the range-based maximum; otherwise the maximum is one less
                // than the number of allowed values, e.g. 10 entries give 9.
                if (_dataDuring == null)
                {
                    MaxDMSMCount = ((int)_maxValue - (int)_minValue);
                }
                else
                {
                    MaxDMSMCount = _dataDuring.Count - 1;
                }
            }
        }
        /// <summary>
        /// 有数据的时候还是DataDuring 如果没有  则是最大值和最小值的集合
        /// </summary>
        public Dictionary<int, string> SourceDataDuring
        {
            get
            {
                if (_sourceDataDuring == null)
                {
                    _sourceDataDuring = new Dictionary<int, string>();
                    // The pad width is the digit count of the maximum, e.g. a range of 0..27 gives
                    // "D2", so 5 becomes "05".
                    string format = "D" + ((int)_maxValue).ToString().Length;
                    // The dictionary is built once and cached; later calls return the same
                    // instance.
                    for (int i = (int)_minValue; i <= _maxValue; i++)
                    {
                        _sourceDataDuring.Add(i, i.ToString(format));
                    }

                }
                return _sourceDataDuring;
            }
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
                // PropertyChanged is raised only when == reports a different value.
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
        /// 是否允许同码
        /// </summary>
        public bool AllowSameNumber { get; private set; }
        public GSPlan(IEnumerable<LotteryDataNorm> norms)
        {
            Norms = new List<LotteryDataNorm>(norms);
            // The range is the union of all norm ranges, e.g. norms of 0..9 and 0..27 give 0..27
            // and a MaxDMSMCount of 27.
            foreach (var item in norms)
            {
                _minValue = Math.Min(_minValue, item.MinValue);
                _maxValue = Math.Max(_maxValue, item.MaxValue);
            }
            MaxDMSMCount = (int)_maxValue - (int)_minValue;
            MinDMSMCount = 1;
        }

        /// <summary>
        /// 加载计划的配置信息
        /// </summary>
        public void LoadXml(XElement config)
        {
            if (config == null)
                return;
            XAttribute dstAttribute = config.Attribute("DSType");
            if (dstAttribute != null)
                DSType = (DMSMType)Convert.ToInt32(dstAttribute.Value);
            XAttribute nameAttribute = config.Attribute("Name");
            if (nameAttribute != null)
                Name = nameAttribute.Value;

            XAttribute placeholderAttribute = config.Attribute("Placeholder");
            // Unlike Name and Description, which keep their old values when the attribute is
            // missing, Placeholder is reset to null.
            Placeholder = placeholderAttribute == null ? null : placeholderAttribute.Value;

            XAttribute groupnNameAttribute = config.Attribute("Group");
            Group = groupnNameAttribute != null ? groupnNameAttribute.Value : DEFAULT_GROUPNAME;

            XAttribute desAttribute = config.Attribute("Description");
            if (desAttribute != null)
                Description = desAttribute.Value;

            XAttribute dscAttribute = config.Attribute("DefaultDSCount");
            // The default uses integer arithmetic on the current maximum, e.g. a maximum of 9
            // gives 9 * 3 / 4 = 6.
            DefaultDSCount = dscAttribute != null ? Convert.ToInt32(dscAttribute.Value) : MaxDMSMCount * 3 / 4;


            XAttribute dcAttribute = config.Attribute("DefaultCycle");
            DefaultCycle = dcAttribute != null ? Convert.ToInt32(dcAttribute.Value) : 3;

            XAttribute indexAttribute = config.Attribute("Index");
            // Without an Index the plan takes the largest possible display order value.
            Index = indexAttribute != null ? Convert.ToInt32(indexAttribute.Value) : Int32.MaxValue;


            XAttribute allowsame = config.Attribute("AllowSameNumber");
            // A missing attribute means true; present text goes through Convert.ToBoolean, which
            // throws on anything other than true or false.
            AllowSameNumber = allowsame == null || Convert.ToBoolean(allowsame.Value);
            if (!AllowSameNumber)
            {
                // When norm values must differ, each norm needs its own number, so the count
                // cannot go below the number of norms.
                MinDMSMCount = Norms.Count;
            }
        }
        /// <summary>
        /// GSPlan的字符串表示取决于它的Name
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

            // A null argument falls back to the current copy, which must then be non-null.
            if (planParameter == null)
                planParameter = CurParameterCopy;
            int[] actualValues = GetNormValue(data);

            int parameterCount = planParameter.Modulus.Length;
            var maxCount = MaxDMSMCount;
            List<int> values = new List<int>(planParameter.DMSMCount);
            for (int i = 0; i < planParameter.DMSMCount; i++)
            {
                int[] tmpArr = new int[Norms.Count];
                for (int j = 0; j < Norms.Count; j++)
                {
                    // Negative norm values are replaced in place by their magnitude before being
                    // fed to GetNextValue.
                    actualValues[j] = Math.Abs(actualValues[j]);
                    tmpArr[j] = planParameter.GetNextValue(i, actualValues[j], data.Term, (int)_minValue, (int)_maxValue);
                }
                // The per-norm values are summed and wrapped into the range, e.g. range 0..9 and
                // values {4,7,8} give 19 % 10 + 0 = 9.
                int tValue = (int)(tmpArr.Sum() % (_maxValue - _minValue + 1) + _minValue);
                // The second candidate walks downward while tValue walks upward, so collisions are
                // resolved to the nearest free number.
                int tValue2 = tValue - 1;
                bool found = false;
                // Candidates are tried in the order t, t-1, t+1, t-2, t+2 and so on. For example,
                // with 9 already taken in a 0..9 range, t = 9 fails, t-1 = 8 is free, and 8 is
                // taken.
                if (DataDuring == null)
                {
                    //不受数据期限制
                    while (tValue > _maxValue || values.Contains(tValue))
                    {
                        tValue++;
                        if (tValue2 >= _minValue && !values.Contains(tValue2))
                        {
                            values.Add(tValue2);
                            found = true;
                            break;
                        }
                        tValue2--;
                        if (tValue2 < _minValue && tValue > _maxValue)
                        {
                            // Thrown once both search directions have left the range without
                            // finding a free number.
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    if (!found)
                        values.Add(tValue);
                }
                else
                {
                    //受数据期限制
                    while (!DataDuring.Contains(tValue)
                        || values.Contains(tValue))
                    {
                        tValue++;
                        if (DataDuring.Contains(tValue2)
                            && !values.Contains(tValue2))
                        {
                            values.Add(tValue2);
                            found = true;
                            break;
                        }
                        tValue2--;
                        if (tValue2 < _minValue && tValue > _maxValue)
                        {
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    if (!found)
                        values.Add(tValue);
                }
            }
            DMSMObject dmsmObj = new DMSMObject();
            // The result is sorted ascending, so it does not keep the order in which the values
            // were picked.
            var vs = values.OrderBy(x => x).ToList();
            dmsmObj.ActualValue = vs;
            // The pad width is the digit count of the largest norm maximum, e.g. 27 gives 2.
            int r_numLen = Norms.Max(x => x.MaxValue).ToString().Length;
            var presentStr = vs.ToSplitNumberString(r_numLen, " ");
            dmsmObj.PresentString = presentStr;
            // QunFaString drops the separator when numbers are one digit wide, so the numbers run
            // together.
            var qfStr = vs.ToSplitNumberString(r_numLen, r_numLen > 1 ? " " : "");
            dmsmObj.QunFaString = qfStr;
            // ValueList holds zero-padded text, e.g. 5 with a width of 2 becomes "05".
            var strlist = vs.Select(x => x.ToString().PadLeft(r_numLen, '0')).ToList();
            dmsmObj.ValueList = strlist;
            return dmsmObj;
        }

        /// <summary>
        /// 检查某个开奖数据返回的胆码/杀码是否正确
        /// </summary>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            int[] actualValues = GetNormValue(data);
            ObjectResult result = new ObjectResult(0, null);
            bool hasSameNumber = false;
            if (!AllowSameNumber)
            {
                // This counts the distinct values that occur more than once, e.g. {3,3,5} gives 1,
                // so any repeat marks the drawing as not counted.
                int sameCount = actualValues.GroupBy(x => x).Count(x => x.Count() > 1);
                if (sameCount != 0)
                {
                    result.Result = 0;
                    hasSameNumber = true;
                }
            }
            if (!hasSameNumber)
            {
                // The cast depends on ActualValue holding the List<int> stored by GetDMSM.
                var actual_list = dmsm.ActualValue as List<int>;
                // Right stays 1 only if every norm value of the drawing is in the picked set.
                int right = 1;
                foreach (var item in actualValues)
                {
                    if (!actual_list.Contains(item))
                    {
                        right = 0;
                        break;
                    }
                }
                // For DMSMType.DM a full match gives int.MaxValue and anything else gives 0; for
                // any other type the mapping is reversed.
                result.Result = DSType != DMSMType.DM ? right == 1 ? 0 : int.MaxValue : right == 1 ? int.MaxValue : 0;
            }
            // The drawing numbers are joined with no separator when the lottery uses one-character
            // numbers; otherwise they are shown at that width, separated by spaces.
            result.Data = CoreApp.Current.CurrentLotteryInfo.NumberStringLen <= 1 ? data.Data.ToSplitString("") : data.Data.Select(x => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen, " ");
            return result;
        }



        /// <summary>
        /// 获取计划的内部计算表达式
        /// </summary>
        public string GetGroupExpression(DMSMObject dmsm)
        {
            var nums = dmsm.ActualValue as List<int>;
            StringBuilder builder = new StringBuilder();
            // For norms A and B with nums {1,3} and repeats disallowed, the result is
            // 并(等于(不同数(A,B),2),在(A,1,3),在(B,1,3)).
            builder.Append("并(");
            if (!AllowSameNumber)
            {
                builder.Append("等于(");
                builder.Append("不同数(");
                builder.Append(Norms.ToSplitString(","));
                builder.Append(")");
                builder.Append(",");
                builder.Append(Norms.Count);
                builder.Append(")");
                builder.Append(",");
            }
            for (int i = 0; i < Norms.Count; i++)
            {
                builder.Append("在(");
                builder.Append(Norms[i].Name);
                builder.Append(",");
                builder.Append(nums.ToSplitString(","));
                builder.Append(")");
                builder.Append(",");
            }
            // This removes the comma left after the last clause before the closing parenthesis.
            builder.Remove(builder.Length - 1, 1);
            builder.Append(")");
            if (DSType == DMSMType.SM)
            {
                // For DMSMType.SM the whole expression is wrapped in 不(...).
                builder.Insert(0, "不(");
                builder.Append(")");
            }
            return builder.ToString();
        }


        private void Init()
        {
            // All functions are compiled against this single variable array, so they read the same
            // drawing values at once.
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
            // Compilation happens only on the first call; later calls reuse the functions.
            if (_functions == null) Init();
            for (int i = 0; i < _dataVaribles.Length; i++)
            {
                // Variables are bound by position, so the drawing needs at least as many entries
                // as there are variables.
                _dataVaribles[i].Data = data.Data[i];
            }
            int[] result = new int[Norms.Count];
            for (int i = 0; i < _functions.Length; i++)
            {
                float value = _functions[i].GetData();
                // A NaN result falls back to the norm's minimum value, and fractional results are
                // truncated by the int cast.
                if (float.IsNaN(value))
                {
                    value = Norms[i].MinValue;
                }
                result[i] = (int)value;
            }
            // Functions are reset and variables cleared so that no values carry over into the next
            // drawing.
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

        public int getFunctionCount()
        {
            throw new NotSupportedException();
        }
    }
}
