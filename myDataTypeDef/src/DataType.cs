namespace myDataTypeDef
{
    /// <summary>
    /// Kind of a user-facing message. The numeric values are set explicitly, so stored numbers keep
    /// their meaning.
    /// </summary>
    public enum MessageType
    {
        Common = 0,
        Ok = 1,
        Error = 2,
        Warn = 3,
        Question = 4
    }

    /// <summary>
    /// 记录某数据的状态；
    /// </summary>
    public enum DataState
    {
        /// <summary>
        /// 记录无效或者不存在
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// 记录有效且存在
        /// </summary>
        Valid = 1
    }
}
