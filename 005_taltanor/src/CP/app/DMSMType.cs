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

    }
}
