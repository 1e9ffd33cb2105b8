/*
 * Two event argument types whose values are fixed at construction: CSEventArgs keeps a params
 * array, and CSValueChangedEventArgs keeps a new and an old value.
 */
using System;

namespace myDataTypeDefi
{
    /// <summary>
    /// 通用事件参数，参数按传入顺序保存在 Param 中
    /// </summary>
    public class CSEventArgs : EventArgs
    {
        /// <summary>
        /// 事件参数
        /// </summary>
        public object Param { get; private set; }

        public CSEventArgs(params object[] param)
        {
            // Param holds the array itself, so handlers cast it to object[] and read index 0 when
            // a single argument was passed.
            this.Param = param;
        }
    }

    /// <summary>
    /// 值改变事件参数
    /// </summary>
    public class CSValueChangedEventArgs : EventArgs
    {
        public object NewValue { get; private set; }
        public object OldValue { get; private set; }

        public CSValueChangedEventArgs(object newValue, object oldValue)
        {
            this.NewValue = newValue;
            this.OldValue = oldValue;
        }
    }
}
