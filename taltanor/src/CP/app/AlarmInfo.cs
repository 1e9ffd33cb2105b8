/*
 * Holds one alarm: the group it belongs to, the norm value, the number of draws, and whether it
 * counts misses or repeats; ToString turns it into display text.
 */
namespace taltanor.CP.app
{
    /// <summary>
    /// 一条警报：某统计组的某个值遗漏或连出达到了警报期数
    /// </summary>
    public class AlarmInfo
    {
        /// <summary>
        /// 警报所属的统计组
        /// </summary>
        public AlarmNormGroup NormInfo { get; private set; }
        /// <summary>
        /// 警报的指标值
        /// </summary>
        public float Number { get; private set; }
        /// <summary>
        /// 遗漏或连出的期数
        /// </summary>
        public int Count { get; private set; }
        /// <summary>
        /// 是否为遗漏警报，否则为连出警报
        /// </summary>
        public bool IsYiLou { get; private set; }

        public AlarmInfo(AlarmNormGroup group, float number, int count, bool isYiLou)
        {
            NormInfo = group;
            Number = number;
            Count = count;
            IsYiLou = isYiLou;
        }

        public override string ToString()
        {
            // For example, a group named "G", value 3, count 12 and IsYiLou true gives "G：3
            // 已遗漏12期". The same values with IsYiLou false use 已连出 instead.
            return NormInfo.GroupName + "：" + Number + (IsYiLou ? " 已遗漏" : " 已连出") + Count + "期";
        }
    }
}
