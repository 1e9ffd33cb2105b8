namespace taltanor.CP.app
{
    /// <summary>
    /// 指标代码检查结果
    /// </summary>
    public static class ResultCode
    {
        /// <summary>
        /// 表达式有误，无法计算
        /// </summary>
        public const int 表达式错误 = 0;
        /// <summary>
        /// 表达式可计算出指标值
        /// </summary>
        public const int 计算出指标 = 1;
    }
}
