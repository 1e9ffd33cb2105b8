namespace taltanor.lottery
{
    /// <summary>
    /// Numbering starts at 1, so a zero value names no game kind; UNKNOW is 5.
    /// </summary>
    public enum LotteryType
    {
        /// <summary>
        /// 时时彩
        /// </summary>
        TALTANOR = 1,
        /// <summary>
        /// pk10
        /// </summary>
        PK10 = 2,
        /// <summary>
        /// 11选5
        /// </summary>
        P11X5 = 3,
        /// <summary>
        /// Values are stored as integers, so existing numbers must stay fixed.
        /// </summary>
        K3 = 4,
        /// <summary>
        /// 未知彩种
        /// </summary>
        UNKNOW = 5
    }
}
