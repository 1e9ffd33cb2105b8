/*
 * Picks a set of numbers for a lottery plan from one drawn position. The term number modulo
 * QHCycle selects which entry of the draw's Data to read, and that entry's value seeds the
 * candidates. LoadXml must run first, because it sets MinValue, MaxValue, QHCycle and the count
 * limits that the other members read. GetDMSM turns the seed into a sorted, formatted DMSMObject
 * through PlanParameter.GetNextValue, resolving collisions by searching outward.
 * CheckDMSMCorrection reads the seed from the draw it is given and scores a saved list against it,
 * while DataDuring, when set, narrows the allowed numbers and lowers MaxDMSMCount.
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
    /// 期号系列胆码杀码
    /// </summary>
    public class Extend_QHPlan : NotifyPropertyChangedBase, IDataPlan
    {
        #region IDataPlan 成员

        public const string DEFAULT_GROUPNAME = "期号系列";

        public bool IsCustomPlan { get { return false; } }

        public bool CanScreenDataDuring
        {
            get
            {
                // Screening needs at least three values in the range; with MinValue 0 and MaxValue
                // 1 the difference is 1, so this returns false.
                return (MaxValue - MinValue) > 1;
            }
        }

        private List<PlanParameter> _parameters = new List<PlanParameter>();
        private PlanParameter _curParameterCopy;

        private List<int> _dataDuring = null;
        public List<int> DataDuring
        {
            get
            {
                return _dataDuring;
            }
            set
            {
                _dataDuring = value;
                // Keeps MaxDMSMCount one below the number of allowed values, so at least one
                // allowed value is left out: five values in DataDuring give 4, and with no list
                // MinValue 0 to MaxValue 9 (ten values) give 9.
                if (_dataDuring == null)
                {
                    MaxDMSMCount = MaxValue - MinValue;
                }
                else
                {
                    MaxDMSMCount = _dataDuring.Count - 1;
                }
            }
        }

        public int Index { get; set; }

        public string Name { get; private set; }

        public string Group { get; private set; }

        public string Placeholder { get; private set; }

        public string Description { get; private set; }

        public List<PlanParameter> Parameters { get { return _parameters; } }

        public PlanParameter CurParameterCopy
        {
            get { return _curParameterCopy; }
            set
            {
                // Only a different reference replaces the field and raises CurParameterCopy;
                // assigning the same instance raises nothing.
                if (_curParameterCopy == value)
                {
                    return;
                }
                _curParameterCopy = value;
                RaisePropertyChanged("CurParameterCopy");
            }
        }

        public DMSMType DSType { get; private set; }

        /// <summary>
        /// 期号长度
        /// </summary>
        public int QHCycle { get; private set; }

        public int MaxValue { get; private set; }

        public int MinValue { get; private set; }

        public int MaxDMSMCount { get; private set; }

        public int MinDMSMCount { get { return 1; } }

        public int DefaultDSCount { get; private set; }

        public int DefaultCycle { get; private set; }

        private Dictionary<int, string> _sourceDataDuring;
        public Dictionary<int, string> SourceDataDuring
        {
            get
            {
                // Built on the first read and cached: each number from MinValue to MaxValue maps
                // to its text, zero-padded to the digit count of MaxValue, so MinValue 0 and
                // MaxValue 12 give keys 0 to 12 with texts "00" to "12".
                if (_sourceDataDuring == null)
                {
                    _sourceDataDuring = new Dictionary<int, string>();
                    string format = "D" + MaxValue.ToString().Length;
                    for (int i = MinValue; i <= MaxValue; i++)
                    {
                        _sourceDataDuring.Add(i, i.ToString(format));
                    }
                }
                return _sourceDataDuring;
            }
        }

        public void LoadXml(XElement config)
        {
            // A null element leaves every property at its current value.
            if (config == null) { return; }

            XAttribute att = config.Attribute("DSType");
            if (att != null) { DSType = (DMSMType)Convert.ToInt32(att.Value); }

            att = config.Attribute("Name");
            if (att != null) { Name = att.Value; }

            att = config.Attribute("Group");
            Group = att != null ? att.Value : DEFAULT_GROUPNAME;

            att = config.Attribute("Placeholder");
            Placeholder = att != null ? att.Value : null;

            att = config.Attribute("Description");
            if (att != null) { Description = att.Value; }

            att = config.Attribute("DefaultCycle");
            // Optional attributes fall back to defaults: DefaultCycle 3, Index int.MaxValue, and
            // QHCycle 10 further down.
            DefaultCycle = att != null ? Convert.ToInt32(att.Value) : 3;

            att = config.Attribute("Index");
            Index = att != null ? Convert.ToInt32(att.Value) : int.MaxValue;

            att = config.Attribute("MaxValue");
            // MaxValue and MinValue have no fallback, so both attributes must be present.
            MaxValue = Convert.ToInt32(att.Value);

            att = config.Attribute("MinValue");
            MinValue = Convert.ToInt32(att.Value);

            // Set from the range here and replaced whenever DataDuring is assigned; the
            // DefaultDSCount fallback below is derived from this value.
            MaxDMSMCount = MaxValue - MinValue;

            att = config.Attribute("DefaultDSCount");
            // The fallback is three quarters of MaxDMSMCount in integer arithmetic: with
            // MaxDMSMCount 9 that is 27 / 4 = 6.
            DefaultDSCount = att != null ? Convert.ToInt32(att.Value) : (MaxDMSMCount * 3 / 4);

            att = config.Attribute("QHCycle");
            QHCycle = att != null ? Convert.ToInt32(att.Value) : 10;
        }

        public override string ToString()
        {
            return Name;
        }

        public DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            // A null parameter falls back to CurParameterCopy, which must then have been set.
            if (planParameter == null) { planParameter = CurParameterCopy; }

            int normValue = GetNormValue(data);

            int len = planParameter.Modulus.Length;

            int maxValue = MaxValue;
            int minValue = MinValue;

            List<int> values = new List<int>(planParameter.DMSMCount);
            for (int i = 0; i < planParameter.DMSMCount; i++)
            {
                normValue = Math.Abs(normValue);
                // GetNextValue proposes the candidate for slot i from the seed, term and range;
                // the loop below changes it only when it is out of range or already taken.
                int un = planParameter.GetNextValue(i, normValue, data.Term, MinValue, MaxValue);
                int nextN = un - 1;
                bool added = false;

                if (DataDuring == null)
                {
                    // When the candidate is above MaxValue or already chosen, the search tries the
                    // lower neighbour first at each distance, then the upper one: for candidate 5
                    // with 5 taken it checks 4, then 6, then 3, then 7, stopping at the first free
                    // value. It throws once the downward probe is below MinValue while the upward
                    // one is above MaxValue.
                    while (un > maxValue || values.Contains(un))
                    {
                        un = un + 1;
                        if (nextN >= minValue && !values.Contains(nextN))
                        {
                            values.Add(nextN);
                            added = true;
                            break;
                        }
                        nextN--;

                        if (nextN < minValue && un > maxValue)
                        {
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    // Reached when the loop ends on its own condition, meaning the current un is
                    // acceptable.
                    if (!added) { values.Add(un); }
                }
                else
                {
                    // Same outward search, but a value is acceptable only if DataDuring contains
                    // it; the exception still depends on MinValue and MaxValue, not on DataDuring.
                    while (!DataDuring.Contains(un) || values.Contains(un))
                    {
                        un = un + 1;
                        if (DataDuring.Contains(nextN) && !values.Contains(nextN))
                        {
                            values.Add(nextN);
                            added = true;
                            break;
                        }
                        nextN--;
                        if (nextN < minValue && un > maxValue)
                        {
                            throw new Exception("获取胆码/杀码时出错：GetDMSM");
                        }
                    }
                    if (!added) { values.Add(un); }
                }
            }

            DMSMObject result = new DMSMObject();
            // Sorted ascending, so the output order does not reflect the order in which slots were
            // filled.
            values = values.OrderBy(x => x).ToList();
            // Width is the digit count of MaxValue: MaxValue 9 gives 1, so QunFaString uses no
            // separator, while MaxValue 11 gives 2 and ValueList pads 3 to "03".
            int numLen = MaxValue.ToString().Length;
            result.PresentString = values.ToSplitNumberString(numLen, " ");
            result.QunFaString = values.ToSplitNumberString(numLen, numLen > 1 ? " " : "");
            result.ValueList = (from x in values select x.ToString().PadLeft(numLen, '0')).ToList();
            // ActualValue keeps the sorted integers; CheckDMSMCorrection casts it back to
            // List<int>.
            result.ActualValue = values;
            return result;
        }

        public ObjectResult CheckDMSMCorrection(LotteryData data, DMSMObject dmsm)
        {
            // Recomputes the seed from the given draw with the same term-based position that
            // GetDMSM uses.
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

            // The display string depends on the current lottery's NumberStringLen: above 1, the
            // values are joined with spaces at that width; otherwise the entries are joined with
            // no separator.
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
            // Returns the constant "1" whatever numbers were chosen.
            return "1";
        }

        /// <summary>
        /// 此方案直接读取开奖号码，不计算表达式
        /// </summary>
        public int getFunctionCount()
        {
            return 0;
        }
        #endregion

        /// <summary>
        /// Maps the term to a zero-based position in data.Data: with QHCycle 10, term 23 gives 23 %
        /// 10 = 3 and position 2, while term 30 gives 0, which wraps to the last position, 9.
        /// data.Data therefore needs at least QHCycle entries, and the entry's value is cast to
        /// int.
        /// </summary>
        private int GetNormValue(LotteryData data)
        {
            int retval = data.Term % QHCycle;
            if (retval == 0)
            {
                retval = QHCycle - 1;
            }
            else
            {
                retval = retval - 1;
            }
            return (int)data.Data[retval].Value;
        }
    }
}
