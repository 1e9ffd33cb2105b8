using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// 彩种开奖号码信息
    /// </summary>
    public class LotteryNumberInfo
    {
        /// <summary>
        /// 获取开奖号码名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 获取开奖号码的最大值
        /// </summary>
        public int MaxValue { get; private set; }

        /// <summary>
        /// 获取开奖号码的最小值
        /// </summary>
        public int MinValue { get; private set; }

        /// <summary>
        /// 初始化彩种开奖号码信息类的新实例
        /// </summary>
        /// <param name="name">开奖名称</param>
        /// <param name="maxValue">开奖号码最大值</param>
        /// <param name="minValue">开奖号码最小</param>
        public LotteryNumberInfo(string name, int maxValue, int minValue)
        {
            // MaxValue comes before MinValue in the parameter list, so callers must pass them in
            // that order.
            Name = name;
            MaxValue = maxValue;
            MinValue = minValue;
        }

        /// <summary>
        /// 获取当前彩种开奖号码信息对象的字符串表示形式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
