/*
 * Builds a pick set for a single norm from recent history: the distinct normalized values of the
 * given draw and earlier ones, newest first and optionally limited to DataDuring. When history
 * runs short, the lowest allowed values in the norm's range fill the set. The values are then
 * sorted ascending and turned into display strings, using the norm's Map where it has an entry.
 */
using System.Collections.Generic;
using System.Linq;
using myDataTypeDefi;
namespace taltanor.CP.app
{
    public class Extend_LSHZPlan : Extend_BasicPlan
    {
        #region Constructor

        public override string DefaultGroup { get { return "历史回追系列"; } }

        public Extend_LSHZPlan(LotteryDataNorm norm)
            : base(norm)
        {


        }

        #endregion

        #region Methods

        public override DMSMObject GetDMSM(LotteryData data, PlanParameter planParameter)
        {
            if (planParameter == null)
                planParameter = this.CurParameterCopy;

            LotteryData c = data;
            List<int> s = new List<int>(planParameter.DMSMCount);
            // Without DataDuring any value may be taken; with it, only values in that list are
            // taken, both from history and from the range fill.
            if (DataDuring == null)
            {
                while (c != null && s.Count < planParameter.DMSMCount)
                {
                    var p = GetNormValue(c);
                    if (!s.Contains(p))
                    {
                        s.Add(p);
                    }
                    c = c.PrevData;
                }
                // Fills from MinValue upward with values not yet taken, e.g. history giving [5, 2]
                // with DMSMCount 4 over 0..9 adds 0 and 1.
                if (s.Count < planParameter.DMSMCount)
                {
                    for (int i = (int)Norm.MinValue; i <= Norm.MaxValue; i++)
                    {
                        if (s.Count >= planParameter.DMSMCount)
                            break;
                        if (!s.Contains(i))
                        {
                            s.Add(i);
                        }
                    }
                }
            }
            else
            {
                while (c != null && s.Count < planParameter.DMSMCount)
                {
                    int kk = GetNormValue(c);
                    if (!s.Contains(kk) && DataDuring.Contains(kk))
                    {
                        s.Add(kk);
                    }
                    c = c.PrevData;
                }
                if (s.Count < planParameter.DMSMCount)
                {
                    for (int i = (int)Norm.MinValue; i <= Norm.MaxValue && s.Count < planParameter.DMSMCount; i++)
                    {
                        if (!s.Contains(i) && DataDuring.Contains(i))
                        {
                            s.Add(i);
                        }
                    }
                }
            }
            DMSMObject ret = new DMSMObject();
            s = s.OrderBy(x => x).ToList();
            // numLen is the digit count of MaxValue, e.g. 33 gives 2, so 7 shows as 07 and
            // QunFaString is space-separated; single-digit norms are joined with no separator.
            int numLen = Norm.MaxValue.ToString().Length;
            if (Norm.Map != null)
            {
                var nm = Norm.Map;
                List<string> ls = new List<string>(s.Count);
                foreach (var item in s)
                {
                    float p = item;
                    string pq = p.ToString();
                    // A value with no Map entry falls back to its number zero-padded to numLen.
                    if (nm.TryGetValue(p, out pq))
                    {
                        ls.Add(pq);
                    }
                    else
                    {
                        ls.Add(p.ToString().PadLeft(numLen, '0'));
                    }
                }
                ret.PresentString = ls.ToSplitString(" ");
                ret.QunFaString = ls.ToSplitString(numLen > 1 ? " " : "");
                ret.ValueList = ls;
            }
            else
            {
                ret.PresentString = s.ToSplitNumberString(numLen, " ");
                ret.QunFaString = s.ToSplitNumberString(numLen, numLen > 1 ? " " : "");
                ret.ValueList = s.Select(x => x.ToString().PadLeft(numLen, '0')).ToList();
            }
            ret.ActualValue = s;
            return ret;
        }

        #endregion
    }
}
