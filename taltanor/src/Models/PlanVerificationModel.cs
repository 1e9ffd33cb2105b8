namespace taltanor.Models
{
    /// <summary>
    /// 计划验证数据行
    /// </summary>
    public class PlanVerificationModel
    {
        /// <summary>
        /// 计划期号（起止）
        /// </summary>
        public string TermString { get; set; }
        /// <summary>
        /// 开奖号码
        /// </summary>
        public string DrawData { get; set; }
        /// <summary>
        /// 中奖状态
        /// </summary>
        public string Result { get; set; }
        /// <summary>
        /// 盈亏
        /// </summary>
        public double Profit { get; set; }
    }
}
