/*
 * Event argument types for the theme controls: a new and old value pair, a cancellable event tied
 * to an item, and an empty page-change argument.
 */
using System;
using System.ComponentModel;

namespace taltanor.myThemes
{
    /// <summary>
    /// 值改变事件参数
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public object NewValue { get; private set; }
        public object OldValue { get; private set; }

        public ValueChangedEventArgs(object newValue, object oldValue)
        {
            this.NewValue = newValue;
            this.OldValue = oldValue;
        }
    }

    /// <summary>
    /// 可取消的项事件参数
    /// </summary>
    public class ItemCancelEventArgs : CancelEventArgs
    {
        public object Item { get; private set; }

        /// <summary>
        /// Cancel starts false from CancelEventArgs and stays false until a handler sets it.
        /// </summary>
        public ItemCancelEventArgs(object item)
        {
            this.Item = item;
        }
    }

    /// <summary>
    /// 页改变事件参数
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
    }
}
