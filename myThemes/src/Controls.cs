/*
 * A set of small controls: a button that opens a URI, a page control over ListSelectController, a
 * busy indicator, a two-pane grid with a splitter, a group title, subclasses of standard controls,
 * and a tree view that can select a data item. Most add only a default style key, a dependency
 * property or nothing at all. The logic lives in HyperlinkButton.OnClick, PageController's event
 * forwarding, SplitContainer's column placement and CSTreeView.SelectItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace taltanor.myThemes
{
    /// <summary>
    /// 超链接按钮：设置了 NavigateUri 时点击打开该地址
    /// </summary>
    public class HyperlinkButton : Button
    {
        public static readonly DependencyProperty NavigateUriProperty =
            DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton));
        /// <summary>
        /// 点击时打开的地址
        /// </summary>
        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        static HyperlinkButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }

        protected override void OnClick()
        {
            // base.OnClick raises Click and runs any Command first, so those run before the
            // address is opened; with no NavigateUri this acts as a plain button.
            base.OnClick();
            if (NavigateUri != null) AppServices.OpenUri(NavigateUri);
        }
    }

    /// <summary>
    /// 分页控件：PageCount 页，CurrentPage 从 1 开始（无页时为 0）
    /// </summary>
    public class PageController : ListSelectController
    {
        /// <summary>
        /// 当前页改变时
        /// </summary>
        public event EventHandler<PageChangedEventArgs> PageChanged;

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            // Pages are stored as the base class's items, so PageCount and CurrentPage read and
            // write ItemCount and CurrentItem directly.
            get { return ItemCount; }
            set { ItemCount = value; }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return CurrentItem; }
            set { CurrentItem = value; }
        }

        public PageController()
        {
            // Every ItemChanged raises PageChanged with empty arguments, so handlers read
            // CurrentPage to learn the new page.
            ItemChanged += (s, e) => { if (PageChanged != null) PageChanged(this, new PageChangedEventArgs()); };
        }
    }

    /// <summary>
    /// 忙碌指示器：IsIndicating 时显示
    /// </summary>
    public class ProgressIndicator : Control
    {
        /// <summary>
        /// There is no change callback; showing or hiding depends on bindings to IsIndicating.
        /// </summary>
        public static readonly DependencyProperty IsIndicatingProperty =
            DependencyProperty.Register("IsIndicating", typeof(bool), typeof(ProgressIndicator), new PropertyMetadata(false));
        /// <summary>
        /// 是否正在忙碌
        /// </summary>
        public bool IsIndicating
        {
            get { return (bool)GetValue(IsIndicatingProperty); }
            set { SetValue(IsIndicatingProperty, value); }
        }

        static ProgressIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressIndicator), new FrameworkPropertyMetadata(typeof(ProgressIndicator)));
        }
    }

    /// <summary>
    /// 左右分栏容器：第一个子元素在左，第二个在右，中间可拖动调整
    /// </summary>
    public class SplitContainer : Grid
    {
        /// <summary>
        /// Created together with the container and kept as its first child.
        /// </summary>
        private readonly GridSplitter _splitter = new GridSplitter() { Width = 5, HorizontalAlignment = HorizontalAlignment.Stretch };

        public SplitContainer()
        {
            // Column 0 holds the first pane sized to its content, column 1 the 5-unit-wide
            // splitter, and column 2 the second pane taking the remaining width.
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetColumn(_splitter, 1);
            Children.Add(_splitter);
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // The splitter is child 0, so the first pane is child 1 and the second is child 2.
            UIElement element = visualAdded as UIElement;
            if (element != null && element != _splitter)
                Grid.SetColumn(element, Children.IndexOf(element) <= 1 ? 0 : 2);
        }
    }

    /// <summary>
    /// 状态容器
    /// </summary>
    public class StateContainer : ContentControl
    {
    }

    /// <summary>
    /// 分组标题：标题内容加一条分隔线
    /// </summary>
    public class GroupTitle : ContentControl
    {
        static GroupTitle()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupTitle), new FrameworkPropertyMetadata(typeof(GroupTitle)));
        }
    }

    /// <summary>
    /// 下拉框
    /// </summary>
    public class CSComboBox : ComboBox
    {
    }

    /// <summary>
    /// 列表框
    /// </summary>
    public class CSListBox : ListBox
    {
    }

    /// <summary>
    /// 数据表格
    /// </summary>
    public class CSDataGrid : DataGrid
    {
    }

    /// <summary>
    /// 树
    /// </summary>
    public class CSTreeView : TreeView
    {
        /// <summary>
        /// 选中数据项（展开其所在的节点）
        /// </summary>
        public void SelectItem(object item)
        {
            // Delegates to TreeViewHelper, which expands nodes as it searches and leaves the path
            // to the found item expanded.
            TreeViewHelper.SelectItem(this, item);
        }
    }

    /// <summary>
    /// 树节点
    /// </summary>
    public class CSTreeViewItem : TreeViewItem
    {
    }

    /// <summary>
    /// 网页浏览器
    /// </summary>
    public class CSWebBrowser : System.Windows.Forms.WebBrowser
    {
    }
}
