using System;
using System.Collections.Generic;
using System.Linq;

namespace taltanor.CP.app
{
    /// <summary>
    /// 走势表排序比较器
    /// </summary>
    public class ReportComparer : IComparer<LotteryReport>
    {
        /// <summary>
        /// Shared instance so callers can sort reports without allocating a comparer each time; the
        /// class keeps no state, so one instance serves every caller.
        /// </summary>
        private static ReportComparer _default = new ReportComparer();
        /// <summary>
        /// 默认确实存在的比较器
        /// </summary>
        public static ReportComparer Default { get { return _default; } }

        /// <summary>
        /// Compares the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>Compare.</returns>
        public int Compare(LotteryReport x, LotteryReport y)
        {
            // Orders reports by ascending Index only; reports with equal Index compare as equal,
            // so their relative order depends on the sort used.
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
