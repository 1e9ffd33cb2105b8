/*
 * Implements a WPF tab control for CSTabItem objects held in the Items collection. Collection
 * changes are mirrored into two template panels at matching indices: the header strip named
 * ItemsPresenter and the content panel named ItemChildrenPresenter. SelectedItem and SelectedIndex
 * keep each other in step through their change callbacks, and a selection change updates each
 * item's IsSelected and z-order and then re-evaluates header scrolling. Header scrolling animates
 * the X of the strip's TranslateTransform, and the animation's To value is reused as the current
 * offset for the next scroll. IsWindowShow moves the content root into a separate maximized modal
 * window and back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using myDataTypeDefi;

namespace taltanor.myThemes
{
    /// <summary>
    /// CSTabControl
    /// </summary>
    [ContentProperty("Items")]
    public class CSTabControl : Control
    {
        /// <summary>
        /// Static, so it is shared by every CSTabControl: the first control to handle Ctrl+Tab sets
        /// it, and the others ignore the same key press until a dispatcher callback clears it.
        /// </summary>
        static CSTabControl _currentTab = null;

        #region Private Field
        /// <summary>
        /// Header strip from the template; each CSTabItem is added here as a child at the same
        /// index it has in Items.
        /// </summary>
        private CSStackPanel _itemsPresenter;
        /// <summary>
        /// Receives each item's ChildPresenter at the same index as the item, so the header strip
        /// and this panel stay index-aligned.
        /// </summary>
        private Panel _itemChildrenPresenter;

        /// <summary>
        /// Read from the strip's RenderTransform in OnApplyTemplate; ScrollTab animates its X
        /// through a property path rather than through this reference.
        /// </summary>
        private TranslateTransform _itemsTranslateTransform;
        private Storyboard _scrollTabStoryboard;
        /// <summary>
        /// Created on the first ScrollTab call with To = 0; its To always holds the strip's resting
        /// offset, which is zero or negative, and later scroll maths reads it as the current scroll
        /// position.
        /// </summary>
        private DoubleAnimation _animation;
        /// <summary>
        /// Set when a new template is applied so that the next ScrollTab retargets the animation at
        /// the new strip.
        /// </summary>
        private bool _needResetAnimation;

        private Grid _part_ContentRoot;
        private Grid _part_Root;

        /// <summary>
        /// Modal window that hosts PART_ContentRoot while IsWindowShow is true; null otherwise.
        /// </summary>
        CSWindow _presentWindow = null;
        #endregion
        #region 事件
        public event EventHandler<ValueChangedEventArgs> SelectedItemChanged;
        public event EventHandler<ItemCancelEventArgs> ItemClosing;
        public event EventHandler<CSEventArgs> ItemClosed;
        #endregion
        #region Private Mothod
        #region 依赖属性
        #region Items
        /// <summary>
        /// The setter is private, so callers change the collection's contents, not the collection;
        /// the constructor gives each control its own instance because a default value in metadata
        /// would be shared by all instances.
        /// </summary>
        private static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(ObservableCollection<CSTabItem>), typeof(CSTabControl));

        public ObservableCollection<CSTabItem> Items
        {
            get { return GetValue(ItemsProperty) as ObservableCollection<CSTabItem>; }
            private set { SetValue(ItemsProperty, value); }
        }
        #endregion
        #region SelectedItem
        /// <summary>
        /// Changing this recomputes SelectedIndex, which sets SelectedItem back to the same value;
        /// WPF raises no callback for an unchanged value, so the round trip ends there.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
           DependencyProperty.Register("SelectedItem", typeof(CSTabItem), typeof(CSTabControl), new PropertyMetadata(null, OnSelectedItemChanged));

        public CSTabItem SelectedItem
        {
            get { return GetValue(SelectedItemProperty) as CSTabItem; }
            set { SetValue(SelectedItemProperty, value); }
        }
        #endregion
        #region SelectedIndex
        /// <summary>
        /// Defaults to -1, meaning no selection; any value at or above Items.Count makes the change
        /// callback throw from the Items indexer.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(CSTabControl), new PropertyMetadata(-1, OnSelectedIndexChanged));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        #endregion
        #region ScrollTabCommand
        /// <summary>
        /// Read-only to outside code: only the private setter, called from the constructor, can
        /// assign the command through the key.
        /// </summary>
        private static readonly DependencyPropertyKey ScrollTabCommandKey = DependencyProperty.RegisterReadOnly("ScrollTabCommand", typeof(ICommand), typeof(CSTabControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ScrollTabCommandProperty = ScrollTabCommandKey.DependencyProperty;

        public ICommand ScrollTabCommand
        {
            get { return (ICommand)GetValue(ScrollTabCommandProperty); }
            private set { SetValue(ScrollTabCommandKey, value); }
        }
        #endregion
        #region CanScrollNextTab
        /// <summary>
        /// Recomputed by JustCanScrollProperty and after each scroll target is chosen; ScrollTab
        /// reads it to decide whether Next and Last scrolling are allowed.
        /// </summary>
        private static readonly DependencyPropertyKey CanScrollNextTabKey = DependencyProperty.RegisterReadOnly("CanScrollNextTab", typeof(bool), typeof(CSTabControl), new PropertyMetadata(false));

        public static readonly DependencyProperty CanScrollNextTabProperty = CanScrollNextTabKey.DependencyProperty;

        public bool CanScrollNextTab
        {
            get { return (bool)GetValue(CanScrollNextTabProperty); }
            private set { SetValue(CanScrollNextTabKey, value); }
        }
        #endregion
        #region CanScrollPrevTab
        /// <summary>
        /// True while the strip's offset is non-zero, that is, while headers are hidden to the
        /// left.
        /// </summary>
        private static readonly DependencyPropertyKey CanScrollPrevTabKey = DependencyProperty.RegisterReadOnly("CanScrollPrevTab", typeof(bool), typeof(CSTabControl), new PropertyMetadata(false));

        public static readonly DependencyProperty CanScrollPrevTabProperty = CanScrollPrevTabKey.DependencyProperty;

        public bool CanScrollPrevTab
        {
            get { return (bool)GetValue(CanScrollPrevTabProperty); }
            private set { SetValue(CanScrollPrevTabKey, value); }
        }
        #endregion
        #region IsWindowShow
        /// <summary>
        /// Toggling this calls ShowContent, which moves the content root into a modal window or
        /// back into PART_Root.
        /// </summary>
        public static readonly DependencyProperty IsWindowShowProperty =
            DependencyProperty.Register("IsWindowShow", typeof(bool), typeof(CSTabControl), new PropertyMetadata(false, OnIsWindowShowChanged));

        public bool IsWindowShow
        {
            get { return (bool)GetValue(IsWindowShowProperty); }
            set { SetValue(IsWindowShowProperty, value); }
        }
        #endregion

        #region TabItemHeaderMaxWidth
        public static readonly DependencyProperty TabItemHeaderMaxWidthProperty =
            DependencyProperty.Register("TabItemHeaderMaxWidth", typeof(double), typeof(CSTabControl), new PropertyMetadata(150.0));

        public double TabItemHeaderMaxWidth
        {
            get { return (double)GetValue(TabItemHeaderMaxWidthProperty); }
            set { SetValue(TabItemHeaderMaxWidthProperty, value); }
        }
        #endregion
        #endregion
        #region SelectedItem属性响应
        /// <summary>
        /// IndexOf returns -1 when the new SelectedItem is not in Items, so such an item leaves
        /// SelectedIndex at -1.
        /// </summary>
        static void OnSelectedItemChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            CSTabControl instance = s as CSTabControl;
            instance.SelectedIndex = instance.SelectedItem == null ? -1 : instance.Items.IndexOf(instance.SelectedItem);

            instance.OnSelectedItemChanged(new ValueChangedEventArgs(e.NewValue, e.OldValue));
        }
        #endregion
        #region SelectedIndex属性响应
        /// <summary>
        /// A negative index clears the selection; otherwise the item at that index becomes
        /// SelectedItem.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            CSTabControl instance = s as CSTabControl;
            instance.SelectedItem = instance.SelectedIndex < 0 ? null : instance.Items[instance.SelectedIndex];
        }
        #endregion
        #region IsShow属性响应
        private static void OnIsWindowShowChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            CSTabControl instance = s as CSTabControl;
            instance.OnIsWindowShowChanged();
        }
        #endregion
        #endregion
        #region OnApplyTemplate()
        /// <summary>
        /// Can run more than once; the old parts are detached first, and each item is then added
        /// again to the new parts, because a UIElement can belong to only one panel at a time.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Unhooks the old strip and empties both old panels so that the items and their
            // ChildPresenters are free to be added to the new template.
            if (_itemsPresenter != null)
            {
                _itemsPresenter.NeedScrollViewerChanged -= _itemsPresenter_NeedScrollViewerChanged;
                _itemsPresenter.SizeChanged -= _itemsPresenter_SizeChanged;
                _itemsPresenter.ExtendWidthChanged -= _itemsPresenter_ExtendWidthChanged;

                _itemsPresenter.RenderTransform = null;
                _itemsPresenter.Children.Clear();
            }
            if (_itemChildrenPresenter != null)
            {
                _itemChildrenPresenter.Children.Clear();
            }


            // Each required template part is looked up by name, and a missing part or a strip
            // without a TranslateTransform stops template application with an exception.
            _itemsPresenter = Template.FindName("ItemsPresenter", this) as CSStackPanel;
            if (_itemsPresenter == null)
                throw new Exception("控件模板中缺少名称为 ItemsPresenter 的 CSStackPanel 对象！");

            _itemChildrenPresenter = Template.FindName("ItemChildrenPresenter", this) as Panel;
            if (_itemChildrenPresenter == null)
                throw new Exception("控件模板中缺少名称为 ItemChildrenPresenter 的 Panel 对象！");

            _itemsTranslateTransform = _itemsPresenter.RenderTransform as TranslateTransform;
            if (_itemsTranslateTransform == null)
                throw new Exception("ItemsPresenter 需要定义一个名称为 TranslateTransform 变换对象！");

            _part_Root = Template.FindName("PART_Root", this) as Grid;
            if (_part_Root == null)
                throw new Exception("需要定义一个名称为 PART_Root 根部Grid面板！");

            _part_ContentRoot = Template.FindName("PART_ContentRoot", this) as Grid;
            if (_part_ContentRoot == null)
                throw new Exception("需要定义一个名称为 PART_ContentRoot 内容根部Grid面板！");

            _needResetAnimation = true;
            _itemsPresenter.NeedScrollViewerChanged += _itemsPresenter_NeedScrollViewerChanged;
            _itemsPresenter.SizeChanged += _itemsPresenter_SizeChanged;
            _itemsPresenter.ExtendWidthChanged += _itemsPresenter_ExtendWidthChanged;
            // handledEventsToo is true, so Ctrl+Tab is seen even when a control inside the content
            // has already handled the key.
            _part_ContentRoot.AddHandler(KeyDownEvent, new KeyEventHandler(CSTabControl_KeyDown), true);

            // Items added before the template existed were not placed by AddItem because the strip
            // was null, so every item is placed here.
            foreach (var item in Items)
            {
                _itemsPresenter.Children.Add(item);
                _itemChildrenPresenter.Children.Add(item.ChildPresenter);
            }

            JustCanScrollProperty();
            ShowContent();
        }
        /// <summary>
        /// The menu opens only over a CSTabItem whose close button is visible; that item is stored
        /// for contextMenu_MouseUp to act on.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            var item = (e.OriginalSource as UIElement).FindFirstParentByType(typeof(CSTabItem)) as CSTabItem;
            if (item == null || item.CloseButtonVisibility != Visibility.Visible)
            {
                e.Handled = true;
            }
            else
            {
                _contextTabItem = item;
                base.OnContextMenuOpening(e);
            }
            
        }
        #endregion
        #region 对IsWindowShow反应
        private void OnIsWindowShowChanged()
        {
            ShowContent();
        }

        /// <summary>
        /// 应用内容！
        /// </summary>
        private void ShowContent()
        {
            // Before Loaded this does nothing; CSTabControl_Loaded calls it again once the control
            // is loaded.
            if (!this.IsLoaded)
            {
                return;
            }

            if (_part_ContentRoot == null || _part_Root == null)
            {
                return;
            }

            // Any earlier popup window is closed without running its Closed handler, so closing it
            // does not reset IsWindowShow.
            ClearWindow();

            if (IsWindowShow)
            {
                // PART_ContentRoot is removed from PART_Root first because an element can have
                // only one parent, and it cannot become the window's content while still in the
                // grid.
                _part_Root.Children.Clear();
                _presentWindow = new CSWindow();

                _presentWindow.Title = "标签弹出窗口";
                // The top margin of 28 leaves room above the content inside the window; it is
                // reset to 0 when the content returns.
                _part_ContentRoot.Margin = new Thickness(1, 28, 1, 1);
                _presentWindow.Closed+=_presentWindow_Closed;
                _presentWindow.Content = _part_ContentRoot;
                _presentWindow.WindowState = WindowState.Maximized;
                // FindResource throws when the resource key cannot be found, and the as-cast
                // yields null when the resource is not a Style.
                _presentWindow.Style = this.FindResource("mycsw") as Style;
                // ShowDialog blocks until the window closes, so it is deferred through the
                // dispatcher to let this property-change path finish first.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    _presentWindow.ShowDialog();
                }));
                return;
            }
            else
            {
                _part_ContentRoot.Margin = new Thickness(0);
                // The content root is added back only when the grid is empty, so repeated calls do
                // not add it twice.
                if (_part_Root.Children.Count == 0)
                {
                    _part_Root.Children.Add(_part_ContentRoot);
                }
            }
        }
        /// <summary>
        /// Runs when the user closes the window; the content is detached before IsWindowShow is set
        /// to false, because that change calls ShowContent, which puts the content root back into
        /// PART_Root.
        /// </summary>
        private void _presentWindow_Closed(object sender, EventArgs e)
        {
            _presentWindow.Closed -= _presentWindow_Closed;
            _presentWindow.Content = null;
            _presentWindow = null;

            IsWindowShow = false;
        }

        /// <summary>
        /// The Closed handler is removed before Close so that a programmatic close does not change
        /// IsWindowShow.
        /// </summary>
        private void ClearWindow()
        {
            if (_presentWindow != null)
            {
                _presentWindow.Closed -= _presentWindow_Closed;
                _presentWindow.Close();
                _presentWindow.Content = null;
                _presentWindow = null;
            }
        }
        #endregion
        #region Command
        #region ScrolllTab
        /// <summary>
        /// Entry point of ScrollTabCommand: the parameter's text is parsed as a ScrollItemType name
        /// or number, and null or unparseable input falls back to Current.
        /// </summary>
        private void ScrollTab(object param)
        {
            if (param == null)
            {
                ScrollTab(ScrollItemType.Current);
            }
            else
            {
                ScrollItemType enItemType;
                if (Enum.TryParse(param.ToString(), out enItemType))
                {
                    ScrollTab(enItemType);
                }
                else
                    ScrollTab(ScrollItemType.Current);
            }

        }


        /// <summary>
        /// Picks a target X offset for the strip and animates to it; when no target is chosen
        /// nothing moves. The offset is zero or negative, and its magnitude is how far the headers
        /// are shifted to the left.
        /// </summary>
        private void ScrollTab(ScrollItemType type = ScrollItemType.Current)
        {
            if (_itemsPresenter == null)
            {
                return;
            }
            // The storyboard is built once and reused; HoldEnd keeps the strip at its final offset
            // after each 0.2 s animation.
            if (_scrollTabStoryboard == null)
            {
                _scrollTabStoryboard = new Storyboard();
                _scrollTabStoryboard.FillBehavior = FillBehavior.HoldEnd;

                _animation = new DoubleAnimation();
                _animation.To = 0;
                _animation.Duration = new Duration(TimeSpan.FromSeconds(0.2));

                _scrollTabStoryboard.Children.Add(_animation);
            }

            if (_needResetAnimation)
            {
                Storyboard.SetTarget(_animation, _itemsPresenter);
                Storyboard.SetTargetProperty(_animation, new PropertyPath("(RenderTransform).(TranslateTransform.X)"));
                _needResetAnimation = false;
            }




            // prevScrollDistance is the width hidden on the left, and nextScrollDistance is the
            // right edge of the visible area in strip coordinates. Example: To = -150 and
            // ActualWidth = 250 give 150 and 400.
            var baseValue = 0.0;
            var prevScrollDistance = baseValue - _animation.To.Value;
            var nextScrollDistance = _itemsPresenter.ActualWidth - _animation.To.Value;
            var itemMiniWidth = _itemsPresenter.ChildMinWidth;
            double? targetValue = null;

            // When neither direction can scroll, the strip is snapped back to offset 0 if it is
            // not there already.
            if (!CanScrollPrevTab && !CanScrollNextTab)
            {
                if (prevScrollDistance != 0)
                {
                    targetValue = 0;
                }
            }
            else
            {


                switch (type)
                {
                    // Brings the selected header fully into view, with headers spaced
                    // ChildMinWidth apart. Example: ChildMinWidth 100, selected index 3, To 0,
                    // ActualWidth 250: value = 300 and itemMiniWidth = 400, and 250 < 400 gives a
                    // target of 250 - 400 = -150, so the tab's right edge meets the visible right
                    // edge.
                    case ScrollItemType.Current:
                        var value = _itemsPresenter.ChildMinWidth * _itemsPresenter.Children.IndexOf(SelectedItem);
                        // A negative value means SelectedItem is null or not in the strip, and
                        // then nothing scrolls.
                        if (value < 0)
                        {
                            break;
                        }
                        itemMiniWidth = value + _itemsPresenter.ChildMinWidth;
                        if (prevScrollDistance > value)
                        {
                            targetValue = -value;
                        }
                        else if (nextScrollDistance < itemMiniWidth)
                        {
                            targetValue = _itemsPresenter.ActualWidth - itemMiniWidth;
                        }
                        else if (nextScrollDistance > _itemsPresenter.ExtendWidth)
                        {
                            targetValue = _itemsPresenter.ActualWidth - _itemsPresenter.ExtendWidth;
                        }
                        else if (prevScrollDistance > _itemsPresenter.ExtendWidth - _itemsPresenter.ActualWidth)
                        {
                            targetValue = 0.0;
                        }
                        break;
                    case ScrollItemType.Next:
                        if (CanScrollNextTab)
                        {
                            // Snaps to whole header widths, then moves one header further.
                            // Example: To = -120 with ChildMinWidth 100 gives prevScrollDistance
                            // 120, Math.Round(1.2) = 1, k1 = 2 and a target of -200. Math.Round
                            // rounds exact halves to the even number.
                            var k1 = (int)Math.Round(prevScrollDistance / _itemsPresenter.ChildMinWidth) + 1;
                            targetValue = -k1 * _itemsPresenter.ChildMinWidth;
                        }
                        break;
                    case ScrollItemType.Prev:
                        if (CanScrollPrevTab)
                        {
                            // Same as Next but one header back. Example: prevScrollDistance 120
                            // gives k2 = 0 and a target of 0.
                            var k2 = (int)Math.Round(prevScrollDistance / _itemsPresenter.ChildMinWidth) - 1;
                            targetValue = -k2 * _itemsPresenter.ChildMinWidth;
                        }
                        break;
                    case ScrollItemType.First:
                        if (CanScrollPrevTab)
                        {
                            if (prevScrollDistance != 0)
                            {
                                targetValue = 0;
                            }
                        }
                        break;
                    case ScrollItemType.Last:
                        if (CanScrollNextTab)
                        {
                            if (nextScrollDistance != _itemsPresenter.ExtendWidth)
                            {
                                // Shifts the strip so that its end at ExtendWidth lines up with
                                // the right edge of the visible area.
                                targetValue = _itemsPresenter.ActualWidth - _itemsPresenter.ExtendWidth;
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            if (targetValue.HasValue)
            {
                // Both flags are recomputed from the target rather than from the current position,
                // so buttons bound to them update as soon as the animation starts.
                CanScrollNextTab = _itemsPresenter.ActualWidth - targetValue < _itemsPresenter.ExtendWidth;
                CanScrollPrevTab = targetValue != 0.0;
                _scrollTabStoryboard.Stop();
                // From is set to the previous resting offset so that the animation starts where
                // the strip last stopped, and To then stores the new resting offset.
                _animation.From = _animation.To;
                _animation.To = targetValue;
                _scrollTabStoryboard.Begin();

            }
        }

        /// <summary>
        /// JustCanScroll属性相应！
        /// </summary>
        private void JustCanScrollProperty()
        {
            // Before the template is applied there is no strip, so the flags keep their values.
            if (_itemsPresenter == null)
                return;

            // When the strip reports that it does not need scrolling, both flags are cleared and
            // ScrollTab then resets the offset to 0 if needed; otherwise the flags are derived
            // from the current offset held in _animation.To.
            if (!_itemsPresenter.NeedScrollViewer)
            {
                CanScrollPrevTab = false;
                CanScrollNextTab = false;
                ScrollTab(ScrollItemType.Current);
            }
            else
            {
                CanScrollNextTab = _itemsPresenter.ActualWidth - _animation.To < _itemsPresenter.ExtendWidth;
                CanScrollPrevTab = _animation.To != 0;
                ScrollTab(ScrollItemType.Current);
            }

        }
        #endregion

        #region CloseOtherCommand
        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public ICommand CloseOtherCommand
        {
            get
            {
                if (_closeOtherCommand == null)
                {
                    _closeOtherCommand = new ActionCommand(CloseOtherAction);
                }
                return _closeOtherCommand;
            }
        }
        #endregion

        #region CloseAllCommand
        public ICommand CloseAllCommand
        {
            get
            {
                if (_closeAllCommand == null)
                {
                    _closeAllCommand = new ActionCommand(CloseAllAction);
                }
                return _closeAllCommand;
            }
        }
        #endregion
        #endregion
        #region KeyDow处理
        /// <summary>
        /// Ctrl+Tab处理！
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CSTabControl_KeyDown(object sender, KeyEventArgs e)
        {

            // Ignores the key while another control, or this one, is still handling the same
            // Ctrl+Tab; the flag is cleared by the deferred dispatcher call below.
            if (_currentTab != null)
            {
                return;
            }
            if (Items.Count == 0)
            {
                return;
            }

            if (e.Key == Key.Tab && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                _currentTab = this;
                var newindex = 0;
                if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))//Ctrl+Tab！
                {
                    newindex = FindNextVisibleItemIndex(SelectedIndex);

                }
                else//Ctrl+Shift+Tab
                {
                    newindex = FindPrevVisibleItemIndex(SelectedIndex);
                    
                }
                // Selection moves through SelectedIndex, which updates SelectedItem through its
                // change callback.
                SelectedIndex = newindex;
                e.Handled = true;
                this.Dispatcher.BeginInvoke(new Action(() => { _currentTab = null; }));
            }
        }


        /// <summary>
        /// Steps forward with wrap-around and skips items that are not Visible. Example: 4 items
        /// with SelectedIndex 3 gives 0, or 1 if item 0 is collapsed. If every other item is
        /// hidden, the search reaches SelectedIndex again and returns it.
        /// </summary>
        private int FindNextVisibleItemIndex(int nowIndex)
        {

            int newindex = nowIndex + 1;
            if (newindex >= Items.Count)
            {
                newindex = 0;
            }
            if (newindex == SelectedIndex)//循环滚动！
            {
                return SelectedIndex;
            }
            if (Items[newindex].Visibility != Visibility.Visible)
            {
                return FindNextVisibleItemIndex(newindex);
            }


            return newindex;
        }
        /// <summary>
        /// Mirror of FindNextVisibleItemIndex: steps backward, wraps from 0 to the last index, and
        /// stops at SelectedIndex after a full loop.
        /// </summary>
        private int FindPrevVisibleItemIndex(int nowIndex)
        {



            int newindex = nowIndex - 1;
            if (newindex <= -1)
            {
                newindex = Items.Count - 1;
            }

            if (newindex == SelectedIndex)//循环滚动！
            {
                return SelectedIndex;
            }
            if (Items[newindex].Visibility != Visibility.Visible)
            {
                return FindPrevVisibleItemIndex(newindex);
            }



            return newindex;
        }
        #endregion

        #region  Items上属性更改的时候的响应
        /// <summary>
        /// Old items are removed before new ones are added, so a Replace or Move is handled as a
        /// removal followed by an insert at NewStartingIndex.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null && e.OldItems.Count != 0)
            {
                foreach (CSTabItem oldItem in e.OldItems)
                {
                    RemoveItem(oldItem);
                }
            }


            if (e.NewItems != null && e.NewItems.Count != 0)
            {
                var index = e.NewStartingIndex;
                foreach (CSTabItem newItem in e.NewItems)
                {
                    AddItem(index, newItem);
                    index++;
                }
            }

            // A Reset carries no OldItems, so Clear removes whatever the strip still holds.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Clear();
            }
        }
        #endregion
        #region Item响应
        /// <summary>
        /// Fired by an item when its own IsSelected changes; a deselection clears SelectedItem only
        /// if that item is the current selection.
        /// </summary>
        private void item_IsSelectedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var item = sender as CSTabItem;
            if ((bool)e.NewValue == false)
            {
                if (SelectedItem == item)
                {
                    SelectedItem = null;
                }
            }
            else
            {
                SelectedItem = sender as CSTabItem;
            }

        }
        #endregion
        #region OnSelectedItemChanged()
        /// <summary>
        /// 选项改变！
        /// </summary>
        protected virtual void OnSelectedItemChanged(ValueChangedEventArgs e)
        {
            // Focus moves to the first focusable element inside the control after the current
            // dispatcher work, with Focus() as a fallback when no element takes focus.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!MoveFocus(new TraversalRequest(FocusNavigationDirection.First)))
                {
                    Focus();
                }
            }));

            var newItem = e.NewValue as CSTabItem;
            if (newItem != null)
            {
                newItem.IsSelected = true;
                // The selected header gets z-index 1001, above every unselected header, which get
                // 1000 minus their index (index 0 gets 1000, index 3 gets 997), so earlier tabs
                // draw over later ones.
                Panel.SetZIndex(newItem, 1001);
            }

            // Every other item is cleared, so at most one item keeps IsSelected true.
            foreach (var item in Items)
            {
                if (item != newItem)
                {
                    item.IsSelected = false;
                }
            }



            var oldItem = e.OldValue as CSTabItem;
            if (oldItem != null)
            {
                // The old item gets back its index-based z-index only if it is still in Items.
                var index = Items.IndexOf(oldItem);
                if (index > -1)
                {
                    Panel.SetZIndex(oldItem, 1000 - index);
                }
            }
            JustCanScrollProperty();
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, e);
            }

        }
        #endregion
        #region 删除Item项(需实现CSTabItem接口！)
        /// <summary>
        /// Called for each removed item, including items removed by Replace or Reset, so ItemClosed
        /// is raised for every removal and not only for closes started by the user.
        /// </summary>
        protected virtual void RemoveItem(CSTabItem item)
        {
            // The handlers are removed so that a removed item no longer changes this control's
            // selection or reaches Items.Remove.
            item.RequestClosing -= item_RequestClosing;
            item.RequestClosed -= item_RequestClosed;
            item.IsSelectedChanged -= item_IsSelectedChanged;

            if (_itemsPresenter != null)
            {
                _itemsPresenter.Children.Remove(item);
            }

            if (_itemChildrenPresenter != null)
            {
                _itemChildrenPresenter.Children.Remove(item.ChildPresenter);
            }

            if (ItemClosed != null)
            {
                ItemClosed(this, new CSEventArgs(item));
            }




            // A selected tab that is still in Items stays selected at its current index. Else the
            // previous index is kept if it is still in range and above 0. Otherwise the last
            // tab is selected, or nothing when Items is empty.
            if (SelectedItem != null && Items.Contains(SelectedItem))
            {
                SelectedIndex = Items.IndexOf(SelectedItem);
            }
            else if (Items.Count > SelectedIndex && SelectedIndex > 0)
            {
                SelectedItem = Items[SelectedIndex];
            }
            else if (Items.Count > 0)
            {
                SelectedItem = Items[Items.Count - 1];
            }
            else
                SelectedItem = null;
        }
        #endregion
        #region 加入Item项(需实现CSTabItem接口！)
        /// <summary>
        /// index comes from NewStartingIndex, so the item is inserted at the same position in both
        /// panels as in Items; the z-index follows the same 1000-minus-index rule used when a
        /// selection is cleared.
        /// </summary>
        protected virtual void AddItem(int index, CSTabItem item)
        {
            Panel.SetZIndex(item, 1000 - index);
            item.RequestClosing += item_RequestClosing;
            item.RequestClosed += item_RequestClosed;
            item.IsSelectedChanged += item_IsSelectedChanged;

            // Without a template the item is only wired up, and OnApplyTemplate places it later.
            if (_itemsPresenter != null)
            {
                _itemsPresenter.Children.Insert(index, item);

                if (_itemChildrenPresenter != null)
                {
                    _itemChildrenPresenter.Children.Insert(index, item.ChildPresenter);
                }
            }
            // The first item becomes selected when nothing is selected yet.
            if (SelectedItem == null && Items.Count != 0)
            {
                SelectedItem = Items[0];
            }

        }
        #endregion
        #region 清除所有的Item项
        /// <summary>
        /// 清除所有的Item项！
        /// </summary>
        protected virtual void Clear()
        {
            if (_itemsPresenter == null)
                return;

            // The children are copied to a list first because RemoveItem removes them from the
            // same collection during the loop.
            var tabItems = _itemsPresenter.Children.Cast<CSTabItem>().ToList();
            foreach (var tabItem in tabItems)
            {
                RemoveItem(tabItem);
            }
        }
        #endregion

        private ICommand _closeOtherCommand;
        private void CloseOtherAction(object param)
        {
            // Loops over a snapshot: a closed item is removed from Items through
            // item_RequestClosed, which would invalidate an enumerator over Items itself.
            foreach (var item in Items.ToList())
            {
                if (item != null && item != SelectedItem)
                {
                    item.RequestClose();
                }
            }
        }
        private ICommand _closeAllCommand;
        private void CloseAllAction(object param)
        {
            // Uses a snapshot of Items for the same reason as CloseOtherAction, and requests a
            // close from every item, which an ItemClosing handler may still cancel.
            foreach (var item in Items.ToList())
            {
                if (item != null)
                {
                    item.RequestClose();
                }
            }
        }

        /// <summary>
        /// Applies IsWindowShow once the control is loaded, since ShowContent does nothing before
        /// that.
        /// </summary>
        private void CSTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            ShowContent();
        }
        /// <summary>
        /// Unloading closes any popup window without resetting IsWindowShow, so the next Loaded
        /// shows it again.
        /// </summary>
        private void CSTabControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ClearWindow();
        }




        /// <summary>
        /// Removing the item from Items raises CollectionChanged, which calls RemoveItem to unhook
        /// and detach it.
        /// </summary>
        private void item_RequestClosed(object sender, EventArgs e)
        {
            Items.Remove(sender as CSTabItem);
        }

        /// <summary>
        /// The item's cancel flag is passed through ItemClosing, and whatever a handler sets is
        /// copied back so that the item can abandon the close.
        /// </summary>
        private void item_RequestClosing(object sender, CancelEventArgs e)
        {
            var args = new ItemCancelEventArgs(sender) { Cancel = e.Cancel };
            if (ItemClosing != null)
            {
                ItemClosing(this, args);
            }
            e.Cancel = args.Cancel;

        }



        #region _itemsPresenter的响应
        /// <summary>
        /// Each of these three strip events re-evaluates the scroll flags and the position of the
        /// selected tab.
        /// </summary>
        private void _itemsPresenter_NeedScrollViewerChanged(object sender, CSEventArgs e)
        {
            JustCanScrollProperty();
        }

        private void _itemsPresenter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            JustCanScrollProperty();
        }
        private void _itemsPresenter_ExtendWidthChanged(object sender, CSEventArgs e)
        {
            JustCanScrollProperty();
        }
        #endregion


        /// <summary>
        /// The three menu items are compared by reference in contextMenu_MouseUp: the first closes
        /// the clicked tab, the second closes every other tab, and the third closes all tabs.
        /// </summary>
        private SplitMenuItem _contextMenuItem1 = new SplitMenuItem() { Header = "关闭" };
        private SplitMenuItem _contextMenuItem2 = new SplitMenuItem() { Header = "除此之外全部关闭" };
        private SplitMenuItem _contextMenuItem3 = new SplitMenuItem() { Header = "全部关闭" };
        /// <summary>
        /// Set by OnContextMenuOpening to the tab that was right-clicked.
        /// </summary>
        private CSTabItem _contextTabItem = null;
        #region 上下文菜单的设置
        private void contextMenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_contextTabItem == null)
            {
                return;
            }

            // The clicked menu item is found by walking up from the original source of the mouse
            // event.
            var menuItem = (e.OriginalSource as UIElement).FindFirstParentByType(typeof(MenuItem)) as MenuItem;
            if (menuItem == null)
                return;

            if (menuItem == _contextMenuItem1)
            {
                _contextTabItem.RequestClose();
            }
            else if (menuItem == _contextMenuItem2)
            {
                var tabitems = Items.ToList();
                foreach (var item in tabitems)
                {
                    if (item != null && item != _contextTabItem)
                    {
                        item.RequestClose();
                    }
                }
            }
            else if (menuItem == _contextMenuItem3)
            {
                CloseAllAction(null);
            }
        }
        #endregion
        /// <summary>
        /// The control itself takes no keyboard focus, and OnSelectedItemChanged moves focus into
        /// its content instead.
        /// </summary>
        public CSTabControl()
        {
            this.IsTabStop = false;
            this.Focusable = false;



            var contextMenu = new CSContextMenu();
            // handledEventsToo is true so that this handler still runs when a menu item has
            // already marked the mouse-up event as handled.
            contextMenu.AddHandler(MenuItem.MouseUpEvent, new MouseButtonEventHandler(contextMenu_MouseUp), true);
            contextMenu.Items.Add(_contextMenuItem1);
            contextMenu.Items.Add(_contextMenuItem2);
            contextMenu.Items.Add(_contextMenuItem3);
            this.ContextMenu = contextMenu;
            this.ScrollTabCommand = new ActionCommand(ScrollTab);
            // Items is created here, per instance, and its CollectionChanged drives AddItem and
            // RemoveItem from then on.
            this.Items = new ObservableCollection<CSTabItem>();
            this.Items.CollectionChanged += Items_CollectionChanged;

            this.Loaded += CSTabControl_Loaded;
            this.Unloaded += CSTabControl_Unloaded;
        }

        /// <summary>
        /// Points the default style key at this type so that the theme's style for CSTabControl,
        /// with its named template parts, is applied.
        /// </summary>
        static CSTabControl()
        {


            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CSTabControl), new FrameworkPropertyMetadata(typeof(CSTabControl)));
        }
    }
}
