/*
 * Derives a sorted set of dan or kill numbers (DMSMType) from a list of norms and checks later
 * draws against it. The constructor takes the union of the norm ranges. LoadXml, which should run
 * after the constructor, sets the type and count defaults from that range. GetDMSM and
 * CheckDMSMCorrection both evaluate every norm on a draw through GetNormValue. GetNormValue builds
 * a shared set of data variables and one compiled function per norm on first use, fills them for
 * each call and clears them afterwards. GetGroupExpression renders a generated set as expression
 * text over the norm names.
 */
using myDataTypeDefi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using taltanor.DataEngine;
using taltanor.Util;
using System.Xml.Linq;

namespace taltanor.CP.app
{
	/// <summary>
	/// Only CurParameterCopy raises a property-change notification; other setters do not.
	/// </summary>
	public class DSPlan : NotifyPropertyChangedBase, IDataPlan
	{
		public const string DEFAULT_GROUPNAME = "不定位系列";

		#region IDataPlan Members

        /// <summary>
        /// Norm-based plans always report that they are not custom plans.
        /// </summary>
        public bool IsCustomPlan { get { return false; } }
        /// <summary>
        /// 是否能筛选数据区间
        /// </summary>
        public bool CanScreenDataDuring
        {
            get
            {
                // This is true only when the span exceeds 1: range 0–9 gives 9, so true, while
                // range 0–1 gives false.
                return _maxValue - _minValue > 1;
            }
        }
		private List<int> _dataDuring;
		/// <summary>
		/// 策划时使用的数据的范围
		/// </summary>
		public List<int> DataDuring
		{
			get
			{
				return _dataDuring;
			}
			set
			{
				// Assigning a range also resets the upper count limit. Null restores max − min,
				// and a list of 10 allowed values gives 9.
				_dataDuring = value;
				if (_dataDuring == null)
					MaxDMSMCount = (int)_maxValue - (int)_minValue;
				else
					MaxDMSMCount = _dataDuring.Count - 1;
			}
		}
		private Dictionary<int, string> _sourceDataDuring;
		/// <summary>
		/// 源号码区间（1-45）
		/// </summary>
		public Dictionary<int, string> SourceDataDuring
		{
			get
			{
				// The map is built once on first access from the constructor's range and then
				// cached. Keys are zero-padded to the digit count of the maximum, so max 45 uses
				// "D2" and 3 maps to "03".
				if (_sourceDataDuring == null)
				{
					_sourceDataDuring = new Dictionary<int, string>();
					string format = "D" + ((int)_maxValue).ToString().Length.ToString();
					for (int i = (int)_minValue; i <= _maxValue; i++)
					{
						_sourceDataDuring.Add(i, i.ToString(format));
					}
				}
				return _sourceDataDuring;
			}
		}
		private PlanParameter _curParameterCopy;
        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
            set
            {
                // Reference equality stops repeated notifications when the same object is assigned
                // again.
                if (_curParameterCopy == value)
                    return;
                _curParameterCopy = value;
                RaisePropertyChanged("CurParameterCopy");
            }
        }

		public int Index { get; set; }

		public string Name { get; private set; }
		public string Group { get; private set; }

		public string Placeholder { get; private set; }
		public string Description { get; set; }

		private List<PlanParameter> _parameters = new List<PlanParameter>();
		/// <summary>
		/// 当前方案的所有可能结果
		/// </summary>
		public List<PlanParameter> Parameters
		{
			get { return _parameters; }
		}
        /// <summary>
        /// 指标列表
        /// </summary>
        public List<LotteryDataNorm> Norms { get; private set; }
		/// <summary>
		/// 方案耙码/杀码类型
		/// </summary>
		public DMSMType DSType { get; private set; }

		/// <summary>
		/// 方案最多生成耙码/杀码个数
		/// </summary>
		public int MaxDMSMCount { get; private set; }
		/// <summary>
		/// 方案最小生成耙码/杀码个数
		/// </summary>
		public int MinDMSMCount { get; private set; }
		/// <summary>
		/// 方案生成耙码/杀码时默认的个数
		/// </summary>
		public int DefaultDSCount { get; private set; }
		/// <summary>
		/// 默认参考周期
		/// </summary>
		public int DefaultCycle { get; private set; }
		/// <summary>
		/// 耙码/杀码标准个数，对杀码有效
		/// </summary>
		public int StandardCount { get; private set; }
		/// <summary>
		/// 显示方案对多个斜中号码
		/// </summary>
		public bool ShowRightCount { get; private set; }
		#endregion
		/// <summary>
		/// 最小值
		/// </summary>
		private double _minValue = double.MaxValue;
		/// <summary>
		/// 最大值
		/// </summary>
		private double _maxValue = double.MinValue;
		/// <summary>
		/// The union range starts at opposite extremes so the first norm sets both ends. Norms
		/// spanning 0–9 and 1–45 give 0–45, and MaxDMSMCount becomes 45.
		/// </summary>
		public DSPlan(IEnumerable<LotteryDataNorm> norms)
		{
			this.Norms = new List<LotteryDataNorm>(norms);
			foreach (LotteryDataNorm n in norms)
			{
				_minValue = Math.Min(_minValue, n.MinValue);
				_maxValue =  Math.Max(_maxValue, n.MaxValue);
			}
            this.MaxDMSMCount = (int)_maxValue - (int)_minValue;
            this.MinDMSMCount = 1;
		}
		public void LoadXml(XElement config)
		{
			// A null config keeps the constructor defaults, leaving Group and Name unset.
			if (config == null) return;
			XAttribute attr;
			attr = config.Attribute("DSType");
			if (attr != null)
			{
				// DSType is stored as an integer and cast straight to the enum.
				this.DSType = (DMSMType)Convert.ToInt32(attr.Value);
			}
			attr = config.Attribute("Name");
			if (attr != null)
			{
				this.Name = attr.Value;
			}
			attr = config.Attribute("Placeholder");
			this.Placeholder = attr != null ? attr.Value : null;
			attr = config.Attribute("Group");
			this.Group = attr != null ? attr.Value : DEFAULT_GROUPNAME;
			attr = config.Attribute("Description");
			if (attr != null)
			{
				this.Description = attr.Value;
			}
			attr = config.Attribute("DefaultDSCount");
            // The default count depends on MaxDMSMCount at call time and is capped at 10.
            // MaxDMSMCount 9 gives 10/3+1 = 4, and 45 gives 46/3+1 = 16, capped to 10. Setting
            // DataDuring before LoadXml therefore changes this default.
            this.DefaultDSCount = attr != null ? Convert.ToInt32(attr.Value) : Math.Min(10, (MaxDMSMCount + 1) / 3 + 1);
			attr = config.Attribute("DefaultCycle");
			this.DefaultCycle = attr != null ? Convert.ToInt32(attr.Value) : 3;
			attr = config.Attribute("StandardCount");
			// For dan plans the standard count defaults to 1 and also becomes the minimum count.
			// For kill plans it defaults to the number of norms and the minimum is 1.
			if (DSType == DMSMType.Dm)
			{
				this.StandardCount = attr != null ? Convert.ToInt32(attr.Value) : 1;
				this.MinDMSMCount = this.StandardCount;
			}
			else
			{
				this.StandardCount = attr != null ? Convert.ToInt32(attr.Value) : Norms.Count;
				this.MinDMSMCount = 1;
			}
            attr = config.Attribute("Index");
            // Without an Index attribute the plan sorts after every plan that has one.
            this.Index = attr != null ? Convert.ToInt32(attr.Value) : int.MaxValue;
            attr = config.Attribute("ShowRightCount");
            // Convert.ToBoolean accepts "true" or "false" in any case; other text throws
            // FormatException.
            this.ShowRightCount = attr == null ? false : Convert.ToBoolean(attr.Value);
		}

		public override string ToString()
		{
			return this.Name;
		}

		public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
		{
			// A null parameter falls back to CurParameterCopy, so one of the two must be non-null.
			if (planParameter == null) planParameter = CurParameterCopy;

			int[] normValue = this.GetNormValue(data);
			List<int> list = new List<int>(planParameter.DMSMCount);
			for (int i = 0; i < planParameter.DMSMCount; i++)
			{
				int[] numbers = new int[Norms.Count];
				for (int j = 0; j < Norms.Count; j++)
				{
					normValue[j] = Math.Abs(normValue[j]);
					// Each norm value is made non-negative and passed through the parameter's
					// mapping for slot i, the draw's term and the range.
					numbers[j] = planParameter.GetNextValue(i, normValue[j], data.Term, (int)_minValue, (int)_maxValue);
				}
				// The sum of the mapped values wraps into the range. With range 1–45 and a sum of
				// 100, 100 % 45 = 10 and adding 1 gives 11.
				int value = (int)(numbers.Sum() % (_maxValue - _minValue + 1) + _minValue);
                int bigger = value;
                int smaller = bigger - 1;

				// Without DataDuring, a taken or out-of-range value is resolved by searching
				// outward: the next higher value is tried, then the next lower. With 5 already
				// taken, value 5 becomes 4. With 5 and 4 taken, it becomes 6. The search throws
				// only when both sides leave the range.
				if (DataDuring == null)
				{
					bool found = false;
					while (bigger > _maxValue || list.Contains(bigger))
					{
						bigger++;
						if (smaller >= _minValue && !list.Contains(smaller))
						{
							value = smaller; found = true; break;
						}
						else
						{
							smaller--;
							if (smaller < _minValue && bigger > _maxValue)
								throw new Exception("获取胆码/杀码时出错：GetDMSM");
						}
					}
					if (!found)
						value = bigger;
				}
				else
				{
					// With DataDuring, both candidates must be in the allowed list and unused, and
					// the higher one is checked first on each round. With allowed values {2,4,6}
					// and a value of 5: 5 is not allowed, 4 is, so 4 is chosen.
					while (true)
					{
						if (DataDuring.Contains(bigger) && !list.Contains(bigger))
						{
							value = bigger;
							break;
						}
						bigger++;
						if (DataDuring.Contains(smaller) && !list.Contains(smaller))
						{
							value = smaller;
							break;
						}
						smaller--;
						if (smaller < _minValue && bigger > _maxValue)
							throw new Exception("获取胆码/杀码时出错：GetDMSM");
					}
				}
				list.Add(value);
			}
			DMSMObject dms = new DMSMObject();
            // The set is sorted ascending before formatting, so the display order does not depend
            // on the order in which numbers were generated.
            list = list.OrderBy(x => x).ToList();
			dms.ActualValue = list;
			// The pad width is the digit count of the largest norm maximum, so max 45 pads 3 to
			// "03". The group-message string uses a space separator only for multi-digit numbers.
			int numLen = Norms.Max(n => n.MaxValue).ToString().Length;
			dms.PresentString = list.ToSplitNumberString(numLen);
			dms.QunFaString = list.ToSplitNumberString(numLen, numLen > 1 ? " " : "");
            dms.ValueList = list.Select(x => x.ToString().PadLeft(numLen, '0')).ToList();
			return dms;
		}

        /// <summary>
        /// 检测数据是否中胆码，并将中奖信息返回
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            // Dan plans count norm values that fall inside the set, while kill plans count values
            // outside it. Without ShowRightCount, counting stops at StandardCount and reaching it
            // gives int.MaxValue. For example, StandardCount 1, norm values {3,7} and set {7,9}
            // count 1, which is a hit. With ShowRightCount, every value is counted and the count
            // itself is returned once it reaches StandardCount.
            int[] normValue = this.GetNormValue(data);
            ObjectResult result = new ObjectResult(0, null);
            // ActualValue must hold a List<int> as produced by GetDMSM; anything else becomes null
            // here.
            List<int> DMSM = dmsm.ActualValue as List<int>;
            int count = 0;
            if (ShowRightCount == false)
            {
                if (DSType == DMSMType.Dm)
                {
                    foreach (int i in normValue)
                    {
                        if (DMSM.Contains(i))
                        {
                            count++;
                            if (count == StandardCount)
                                break;
                        }
                    }
                }
                else
                {
                    foreach (int i in normValue)
                    {
                        if (!DMSM.Contains(i))
                        {
                            count++;
                            if (count == StandardCount)
                                break;
                        }
                    }
                }
                result.Result = (count == StandardCount) ? int.MaxValue : 0;
            }
            else
            {
                if (DSType == DMSMType.Dm)
                {
                    foreach (int i in normValue)
                    {
                        if (DMSM.Contains(i))
                        {
                            count++;
                        }
                    }
                }
                else
                {
                    foreach (int i in normValue)
                    {
                        if (!DMSM.Contains(i))
                        {
                            count++;
                        }
                    }
                }
                result.Result = (count >= StandardCount) ? count : 0;
            }
            // The drawn numbers are formatted the same way as the lottery's number strings: padded
            // and separated when numbers have more than one character.
            if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
                result.Data = data.Data.Select(x => x.Value).ToSplitNumberString(CoreApp.Current.CurrentLotteryInfo.NumberStringLen);
            else
                result.Data = data.Data.ToSplitString("");
            return result;
        }
        /// <summary>
        /// 获取方案的包含计划的数量
        /// </summary>
        /// <returns></returns>
        public int getFunctionCount()
        {
            // _functions stays null until the first norm evaluation, so calling this earlier
            // throws NullReferenceException.
            return _functions.Length;
        }

		/// <summary>
		/// 方案中用到的对象
		/// </summary>
		private NumberFunction[] _functions;
		/// <summary>
		/// Each call makes a fresh variable array and one function per norm, and passes every
		/// CreateFunction call the same buffer.
		/// </summary>
		private void Init()
		{
			_dataVaribles = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();

			Dictionary<string, NumberFunction> funcBuffer = new Dictionary<string, NumberFunction>();

			// 初始化函数对象
			_functions = new NumberFunction[Norms.Count];
			for (int i = 0; i < Norms.Count; i++)
			{
				_functions[i] = NumberFunction.CreateFunction(CoreApp.Current.CurrentClient.NormManager.GetActualExpression(Norms[i]), _dataVaribles, null, funcBuffer);
			}
		}
		/// <summary>
		/// A dan plan with StandardCount 1 gives or-of-membership: norms A and B give
		/// 或(在(A,…),在(B,…)). A kill plan whose StandardCount equals the norm count gives 并 over 不在.
		/// Any other count wraps the terms in 相加 and compares the sum against StandardCount with
		/// 大等于. The trailing comma is removed before each closing bracket.
		/// </summary>
		public string GetGroupExpression(DMSMObject dmsm)
		{
			List<int> list = dmsm.ActualValue as List<int>;
			StringBuilder sb = new StringBuilder();
			if (DSType == DMSMType.Dm)
			{
				if (this.StandardCount == 1)
				{
					sb.Append("或(");
					for (int i = 0; i < Norms.Count; i++)
					{
						sb.Append("在(");
						sb.Append(Norms[i].Name);
						sb.Append(",");
						sb.Append(list.ToSplitString(","));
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
					for (int i = 0; i < Norms.Count; i++)
					{
						sb.Append("在(");
						sb.Append(Norms[i].Name);
						sb.Append(",");
						sb.Append(list.ToSplitString(","));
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
				if (this.StandardCount == Norms.Count)
				{
					sb.Append("并(");
					for (int i = 0; i < Norms.Count; i++)
					{
						sb.Append("不在(");
						sb.Append(Norms[i].Name);
						sb.Append(",");
						sb.Append(list.ToSplitString(","));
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
					for (int i = 0; i < Norms.Count; i++)
					{
						sb.Append("不在(");
						sb.Append(Norms[i].Name);
						sb.Append(",");
						sb.Append(list.ToSplitString(","));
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
		/// <summary>
		/// 数据变量对象
		/// </summary>
		private DataVariable[] _dataVaribles;
		/// <summary>
		/// Variable i takes data.Data[i], so the draw needs at least as many entries as there are
		/// variables.
		/// </summary>
		private int[] GetNormValue(LotteryData data)
		{
			if (_functions == null) Init();

			// 设置变量的值
			for (int i = 0; i < _dataVaribles.Length; i++)
			{
				_dataVaribles[i].Data = data.Data[i];
			}
			// 设置指标值
			int[] result = new int[Norms.Count];
			for (int i = 0; i < _functions.Length; i++)
			{
				//设置指标计算值
				float value = _functions[i].GetData();
				// A NaN result is replaced with the norm's minimum, so a draw that cannot be
				// evaluated still yields a number inside the norm's range.
				if (float.IsNaN(value))
					value = Norms[i].MinValue;
				// The cast truncates toward zero: 3.9 becomes 3 and -2.5 becomes -2.
				result[i] = (int)(value);
			}
			// 重置函数计算值
			foreach (NumberFunction f in _functions)
			{
				// Functions are reset and variables are nulled after reading, so no values from
				// this draw stay in the shared objects for the next call.
				f.ResetData();
			}
			// 重置变量值
			foreach (DataVariable dv in _dataVaribles)
			{
				dv.Data = null;
			}
			return result;
		}

		
	}
}
