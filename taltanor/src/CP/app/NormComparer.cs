/*
 * Orders LotteryDataNorm objects first by group, then by Index within a group, through a shared
 * Default instance. Groups listed in CoreNormManager.GroupIndex come first, in index order, and a
 * listed group precedes an unlisted one. Among unlisted groups, "自定义系列" sorts after the others,
 * and the rest compare with string.Compare, which is culture-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace taltanor.CP.app
{
    public class NormComparer : IComparer<LotteryDataNorm>
    {
        private static NormComparer _default = new NormComparer();

        public static NormComparer Default { get { return _default; } }

        #region IComparer<LotteryDataNorm> 成员

        public int Compare(LotteryDataNorm x, LotteryDataNorm y)
        {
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
                else if (flagy || x.Group == "自定义系列")
                {
                    return 1;
                }
                else if (y.Group == "自定义系列")
                {
                    return -1;
                }
                return string.Compare(x.Group, y.Group);
            }
            else
            {
                // Within the same group a lower Index comes first, and equal Index values compare
                // as 0.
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

        #endregion
    }
}
