namespace taltanor.CP.info
{
    /// <summary>
    /// 数据网络服务等级
    /// </summary>
    public static class LotteryDataNetService
    {
        /// <summary>
        /// VIP4 等级，可用网页群发
        /// </summary>
        public const int Vip4 = 4;
    }
}
