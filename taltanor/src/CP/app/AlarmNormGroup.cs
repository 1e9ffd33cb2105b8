/*
 * Defines an alarm group: a set of norms that share one miss limit and one repeat limit, each with
 * its own on/off switch. A group can be built from a single norm and given default limits by
 * InitYilouAndSeries. It can also be read back from the XML that ToXml writes, with norm names
 * resolved against the full norm list. Clone copies the settings into a new list, but the new list
 * holds the same norm objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace taltanor.CP.app
{
    /// <summary>
    /// 警报统计组：一组指标及其遗漏、连出的警报期数
    /// </summary>
    public class AlarmNormGroup
    {
        /// <summary>
        /// 统计组名称
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// 统计组包含的指标
        /// </summary>
        public List<LotteryDataNorm> Norms { get; private set; }
        /// <summary>
        /// 是否检查遗漏
        /// </summary>
        public bool CheckYilou { get; set; }
        /// <summary>
        /// 是否检查连出
        /// </summary>
        public bool CheckSeries { get; set; }
        /// <summary>
        /// 遗漏警报期数
        /// </summary>
        public int Yilou { get; set; }
        /// <summary>
        /// 连出警报期数
        /// </summary>
        public int Series { get; set; }

        public AlarmNormGroup()
        {
            // Norms has a private setter and is created here, so it is never null. LoadXml and
            // Clone fill this same list rather than replacing it.
            Norms = new List<LotteryDataNorm>();
        }

        public AlarmNormGroup(LotteryDataNorm norm)
            : this()
        {
            GroupName = norm.Name + "警报";
            Norms.Add(norm);
        }

        /// <summary>
        /// 按指标取值个数设置默认的警报期数：遗漏为每个值平均出现间隔的3倍，连出为3期
        /// </summary>
        public void InitYilouAndSeries()
        {
            // The value range runs over all norms: the highest MaxValue minus the lowest MinValue,
            // plus one. For example, one norm ranging 0..9 gives count 10 and Yilou ceil(30/1) =
            // 30; two norms covering 0..9 give ceil(30/2) = 15. Norms must not be empty, because
            // Max on an empty list throws.
            int count = (int)(Norms.Max(x => x.MaxValue) - Norms.Min(x => x.MinValue)) + 1;
            CheckYilou = true;
            CheckSeries = true;
            Yilou = (int)Math.Ceiling(3.0 * count / Norms.Count);
            Series = 3;
        }

        /// <summary>
        /// 从XML读取统计组，有指标不在指标列表中时返回false
        /// </summary>
        public bool LoadXml(XElement node, List<LotteryDataNorm> allNorms)
        {
            GroupName = node.Attribute("GroupName").Value;
            Norms.Clear();
            // Empty entries are dropped, so "A,,B" reads as A and B. The names are matched
            // exactly, with no trimming.
            foreach (string name in node.Attribute("Norms").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                LotteryDataNorm norm = allNorms.FirstOrDefault(x => x.Name == name);
                if (norm == null)
                {
                    // Returns at the first unknown name. Norms then keeps the names read so far,
                    // and the check flags and limits are left as they were.
                    return false;
                }
                Norms.Add(norm);
            }
            // Convert.ToBoolean accepts the lower-case "true"/"false" that ToXml writes for a bool
            // attribute, so the file round-trips.
            CheckYilou = Convert.ToBoolean(node.Attribute("CheckYilou").Value);
            Yilou = Convert.ToInt32(node.Attribute("Yilou").Value);
            CheckSeries = Convert.ToBoolean(node.Attribute("CheckSeries").Value);
            Series = Convert.ToInt32(node.Attribute("Series").Value);
            // An empty Norms attribute still reads all the settings but returns false.
            return Norms.Count != 0;
        }

        public XElement ToXml()
        {
            return new XElement("AlarmNormGroup",
                new XAttribute("GroupName", GroupName),
                new XAttribute("Norms", Norms.Select(x => x.Name).ToSplitString(",")),
                new XAttribute("CheckYilou", CheckYilou),
                new XAttribute("Yilou", Yilou),
                new XAttribute("CheckSeries", CheckSeries),
                new XAttribute("Series", Series));
        }

        public AlarmNormGroup Clone()
        {
            AlarmNormGroup group = new AlarmNormGroup() { GroupName = GroupName, CheckYilou = CheckYilou, Yilou = Yilou, CheckSeries = CheckSeries, Series = Series };
            // The list is new, but the LotteryDataNorm objects are shared with the source group.
            group.Norms.AddRange(Norms);
            return group;
        }

        public override string ToString()
        {
            return GroupName;
        }
    }
}
