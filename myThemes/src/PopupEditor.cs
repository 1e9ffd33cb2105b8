/*
 * A TextEditor with a popup flag whose change is forwarded to an overridable method, plus a
 * bindable text entry for one language.
 */
using System.Windows;
using myDataTypeDefi;

namespace taltanor.myThemes
{
    /// <summary>
    /// 带弹出面板的文本输入框
    /// </summary>
    public class PopupEditor : TextEditor
    {
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(PopupEditor), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPopupOpenChanged));
        /// <summary>
        /// 弹出面板是否打开
        /// </summary>
        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        static PopupEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupEditor), new FrameworkPropertyMetadata(typeof(PopupEditor)));
        }

        /// <summary>
        /// Forwards to the instance method so that subclasses react by overriding it; the base
        /// version does nothing.
        /// </summary>
        private static void OnIsPopupOpenChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            (s as PopupEditor).OnIsPopupOpenChanged(e);
        }

        /// <summary>
        /// 弹出面板打开或关闭时
        /// </summary>
        protected virtual void OnIsPopupOpenChanged(DependencyPropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// 一种语言的文本
    /// </summary>
    public class MultilingualItem : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Only Value raises change notification; ID and Title are plain auto-properties, so
        /// bindings do not see later changes to them.
        /// </summary>
        private string _value;

        /// <summary>
        /// 语言编号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 语言名称
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 文本
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; RaisePropertyChanged("Value"); }
        }
    }
}
