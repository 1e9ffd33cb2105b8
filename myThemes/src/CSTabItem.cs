/*
 * A tab that is its own header, while its content lives in a separate ContentPresenter bound to
 * Child. ChildPresenter is not part of this control's own visual tree, so it is only seen where
 * some other element hosts it. The IsSelected change callback shows or collapses that presenter
 * and then raises IsSelectedChanged. A left click selects the tab. The template's close button, or
 * a direct call, runs RequestClose, which lets RequestClosing handlers cancel before RequestClosed
 * is raised.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace taltanor.myThemes
{
    /// <summary>
    /// CSTabControl 的选项卡：自身是标签头，Child 由 ChildPresenter 显示在内容区
    /// </summary>
    public class CSTabItem : Control
    {
        #region 依赖属性
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(CSTabItem));
        /// <summary>
        /// 标签头
        /// </summary>
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty ChildProperty =
            DependencyProperty.Register("Child", typeof(object), typeof(CSTabItem));
        /// <summary>
        /// 选项卡内容
        /// </summary>
        public object Child
        {
            get { return GetValue(ChildProperty); }
            set { SetValue(ChildProperty, value); }
        }

        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(CSTabItem), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// 关闭按钮是否显示
        /// </summary>
        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// The default is false, so the presenter starts collapsed to match.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CSTabItem), new PropertyMetadata(false, OnIsSelectedChanged));
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        #endregion

        #region 事件
        public event DependencyPropertyChangedEventHandler IsSelectedChanged;
        public event CancelEventHandler RequestClosing;
        public event EventHandler RequestClosed;
        #endregion

        private readonly ContentPresenter _childPresenter;
        /// <summary>
        /// 内容呈现器（由 CSTabControl 放入内容区，仅在选中时显示）
        /// </summary>
        public UIElement ChildPresenter
        {
            get { return _childPresenter; }
        }

        static CSTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CSTabItem), new FrameworkPropertyMetadata(typeof(CSTabItem)));
        }

        public CSTabItem()
        {
            // Created once per tab and never replaced, so the ChildPresenter reference handed out
            // stays valid for the tab's lifetime.
            _childPresenter = new ContentPresenter() { Visibility = Visibility.Collapsed };
            // Source is set to this tab, so Content follows Child even though the presenter sits
            // outside the tab's own visual tree.
            _childPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding("Child") { Source = this });
        }

        private static void OnIsSelectedChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            CSTabItem item = s as CSTabItem;
            // Visibility is updated before IsSelectedChanged is raised, so handlers already see
            // the new content state.
            item._childPresenter.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            if (item.IsSelectedChanged != null) item.IsSelectedChanged(item, e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var closeButton = GetTemplateChild("PART_CloseButton") as ButtonBase;
            // A template without PART_CloseButton gets no close wiring, but RequestClose can still
            // be called directly.
            if (closeButton != null) closeButton.Click += (s, e) => RequestClose();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Clicking only ever sets IsSelected to true; nothing in this class clears it on other
            // tabs.
            IsSelected = true;
        }

        /// <summary>
        /// 请求关闭：先触发 RequestClosing，未取消时再触发 RequestClosed
        /// </summary>
        public void RequestClose()
        {
            var args = new CancelEventArgs();
            // All handlers share one args object, so whichever handler sets Cancel last decides.
            if (RequestClosing != null) RequestClosing(this, args);
            if (args.Cancel) return;
            if (RequestClosed != null) RequestClosed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// CSMainTabControl 的选项卡
    /// </summary>
    public class CSMainTabItem : CSTabItem
    {
    }
}
