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
        Exclude,
        /// <summary>
        /// 定码（同 Include）
        /// </summary>
        伪精确 = Include,
        /// <summary>
        /// 杀码（同 Exclude）
        /// </summary>
        包含 = Exclude
    }

}
