using System.Collections.Generic;

namespace taltanor.CP.app
{
    /// <summary>
    /// 有玩法限制的规则
    /// </summary>
    public class TypedLotteryDataNorm
    {
        /// <summary>
        /// 可用的玩法
        /// </summary>
        public List<LotteryPlayType> Types { get; set; }
        /// <summary>
        /// 规则
        /// </summary>
        public LotteryDataNorm Norm { get; set; }
    }

    /// <summary>
    /// 有玩法限制的计划
    /// </summary>
    public class TypedLotteryDataPlan
    {
        /// <summary>
        /// 可用的玩法
        /// </summary>
        public List<LotteryPlayType> Types { get; set; }
        /// <summary>
        /// 计划
        /// </summary>
        public IDataPlan Plan { get; set; }
    }

    /// <summary>
    /// 有玩法限制的走势图
    /// </summary>
    public class TypedLotteryReport
    {
        /// <summary>
        /// 可用的玩法
        /// </summary>
        public List<LotteryPlayType> Types { get; set; }
        /// <summary>
        /// 走势图
        /// </summary>
        public LotteryReport Report { get; set; }
    }
}
