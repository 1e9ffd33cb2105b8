/*
 * Orders IDataPlan objects by group, then DSType, then Index, through a shared Default instance.
 * Groups found in CoreNormManager.GroupIndex come first, in index order, a listed group precedes
 * an unlisted one, and unlisted groups compare with string.Compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace taltanor.CP.app
{
    public class PlanComparer : IComparer<IDataPlan>
    {
        private static PlanComparer _default = new PlanComparer();

        public static PlanComparer Default { get { return _default; } }

        #region IComparer<IDataPlan> 成员

        public int Compare(IDataPlan x, IDataPlan y)
        {
            // Group names are compared with !=, which is ordinal, so groups that differ only in
            // letter case count as different groups.
            if (x.Group != y.Group)
            {
                int xIndex = -1;
                int yIndex = -1;
                bool flagx = CoreNormManager.GroupIndex.TryGetValue(x.Group, out xIndex);
                bool flagy = CoreNormManager.GroupIndex.TryGetValue(y.Group, out yIndex);
                if (flagx && flagy)
                {
                    if (xIndex < yIndex)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (flagx)
                {
                    return -1;
                }
                else if (flagy)
                {
                    return 1;
                }
                return string.Compare(x.Group, y.Group);
            }
            else
            {
                // Within one group, plans sort by the underlying value of the DSType enum and then
                // by Index. Plans loaded without an Index attribute carry int.MaxValue, so they
                // come last.
                if (x.DSType < y.DSType)
                {
                    return -1;
                }
                else if (x.DSType > y.DSType)
                {
                    return 1;
                }
                else
                {
                    if (x.Index < y.Index)
                    {
                        return -1;
                    }
                    else if (x.Index > y.Index)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        #endregion
    }
}
