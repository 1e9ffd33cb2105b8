namespace taltanor.CP.app
{
    /// <summary>
    /// 胆码/杀码的验证结果
    /// </summary>
    public static class DMSM_Outcome
    {
        /// <summary>
        /// 命中
        /// </summary>
        public const int Hit = int.MaxValue;
        /// <summary>
        /// 未中
        /// </summary>
        public const int NoHit = 0;
    }
}
