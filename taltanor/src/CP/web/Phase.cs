namespace taltanor.CP.web
{
    /// <summary>
    /// 服务状态阶段，与客户端的 ServiceState 比较
    /// </summary>
    public static class Phase
    {
        /// <summary>
        /// 载入中，低于此值为试用状态
        /// </summary>
        public const int S0_Loading = 0;
        /// <summary>
        /// 已取得结果，高于此值为付费服务
        /// </summary>
        public const int S2_Result = 2;
    }
}
