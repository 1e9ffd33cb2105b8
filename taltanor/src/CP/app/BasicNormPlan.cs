/*
 * Wraps a single norm as a DSPlan and keeps that norm in Norm for direct access.
 */
namespace taltanor.CP.app
{
    /// <summary>
    /// 单指标胆码/杀码计划
    /// </summary>
    public class BasicNormPlan : DSPlan
    {
        /// <summary>
        /// 计划使用的指标
        /// </summary>
        public LotteryDataNorm Norm { get; private set; }

        public BasicNormPlan(LotteryDataNorm norm)
            : base(new LotteryDataNorm[] { norm })
        {
            Norm = norm;
        }
    }
}
