namespace taltanor.CP.app
{
    /// <summary>
    /// 计划参数的统计状态（参数统计表的一行）
    /// </summary>
    public class PlanStateInfo
    {
        /// <summary>
        /// 计划参数
        /// </summary>
        public PlanParameter Parameter { get; set; }
        /// <summary>
        /// 剩余期数
        /// </summary>
        public int RemainTermCount { get; set; }
        /// <summary>
        /// 正确率
        /// </summary>
        public float Correction { get; set; }
        /// <summary>
        /// 周期数
        /// </summary>
        public int ClycleCount { get; set; }
        /// <summary>
        /// 最大连错
        /// </summary>
        public int MaxError { get; set; }
        /// <summary>
        /// 当前连错
        /// </summary>
        public int CurError { get; set; }
        /// <summary>
        /// 最大连对
        /// </summary>
        public int MaxRight { get; set; }
        /// <summary>
        /// 当前连对
        /// </summary>
        public int CurRight { get; set; }
        /// <summary>
        /// 下期预测结果
        /// </summary>
        public DMSMResult DMSMResultData { get; set; }
        /// <summary>
        /// 下期预测文字
        /// </summary>
        public string NextData { get; set; }
    }

    /// <summary>
    /// 计划报警项
    /// </summary>
    public class AlarmPlanInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
