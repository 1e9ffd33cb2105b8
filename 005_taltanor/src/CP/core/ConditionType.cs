namespace taltanor.CP.core
{
    /// <summary>
    /// 公里表达式的类型
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// 包含型
        /// </summary>
        Include,
        /// <summary>
        /// 排除型
        /// </summary>
        Exclude
    }

}
