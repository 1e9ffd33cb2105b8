using System.Windows;
using taltanor.CP.core;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// Values are positional with no explicit numbers, so inserting a member before SM shifts any
    /// stored integer.
    /// </summary>
    public enum DMSMType
    {
        /// <summary>
        /// 单码
        /// </summary>
        DM,
        /// <summary>
        /// 双码
        /// </summary>
        SM,
        /// <summary>
        /// 单码（同 DM）
        /// </summary>
        Dm = DM,
        /// <summary>
        /// 定码（同 DM）
        /// </summary>
        DS = DM,
        /// <summary>
        /// 号码在所选集合内为中（同 DM）
        /// </summary>
        Off = DM,
        /// <summary>
        /// 保留所选号码（同 DM）
        /// </summary>
        Self = DM,
    }
}
