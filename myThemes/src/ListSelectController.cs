/*
 * Drives a pager-style navigator over a 1-based item position, where CurrentItem is 0 only while
 * ItemCount is 0. The change callbacks of ItemCount and CurrentItem keep CurrentItem in range by
 * setting it again, so each out-of-range write is followed by a second, valid change. Only that
 * valid change refreshes the visual state and raises ItemChanged. Navigation arrives through
 * Command: its string parameter picks a Goto method, which writes CurrentItem without bounds
 * checks and relies on that clamping.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace taltanor.myThemes
{
    [TemplateVisualState(GroupName = "ItemStates", Name = "NormalItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "FirstItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "NoneItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "LastItem")]    
    [TemplateVisualState(GroupName = "ItemStates", Name = "OneItem")]
    public class ListSelectController : Control
    {
        public static readonly DependencyProperty ItemCountProperty = DependencyProperty.Register("ItemCount", typeof(int), typeof(ListSelectController), new PropertyMetadata(0, new PropertyChangedCallback(OnItemCountChanged)));
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(int), typeof(ListSelectController), new PropertyMetadata(0, new PropertyChangedCallback(OnCurrentItemChanged)));
        /// <summary>
        /// Step used by the prevpage and nextpage commands; it has no callback, so a new value
        /// affects only later page moves.
        /// </summary>
        public static DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(ListSelectController), new PropertyMetadata(50));
        public static DependencyProperty DiableEditItemProperty = DependencyProperty.Register("DiableEditItem", typeof(bool), typeof(ListSelectController), new PropertyMetadata(false));
        private System.Windows.Input.ICommand _command;
        /// <summary>
        /// Carries the new and old CurrentItem; after a clamp the old value is the rejected one:
        /// with ItemCount 10 and CurrentItem 8, nextpage writes 58 and then 10, so the event
        /// reports new 10, old 58.
        /// </summary>
        public event EventHandler<myDataTypeDefi.CSValueChangedEventArgs> ItemChanged;

        public int ItemCount
        {
            set { SetValue(ItemCountProperty, value); }
            get { return (int)GetValue(ItemCountProperty); }
        }
        public int CurrentItem
        {
            set { SetValue(CurrentItemProperty, value); }
            get { return (int)GetValue(CurrentItemProperty); }
        }
        /// <summary>
        /// 用页面滚动更改选择项是的页面大小（默认50）
        /// </summary>
        public int PageSize
        {
            set { SetValue(PageSizeProperty, value); }
            get { return (int)GetValue(PageSizeProperty); }
        }
        /// <summary>
        /// 是否禁用编辑项目
        /// </summary>
        public bool DiableEditItem
        {
            set { SetValue(DiableEditItemProperty, value); }
            get { return (bool)GetValue(DiableEditItemProperty); }
        }

        public System.Windows.Input.ICommand Command
        {
            get
            {
                // Created on first access and cached, so every caller gets the same command
                // wrapping ExeCommand.
                if (_command == null)
                {
                    _command = new ActionCommand(ExeCommand);
                }

                return _command;
            }
        }
        static ListSelectController()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ListSelectController), new FrameworkPropertyMetadata(typeof(ListSelectController)));
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateStates(false);
        }

        private void UpdateStates(bool useTransitions)
        {
            // One item is both first and last, so OneItem is tested before FirstItem and LastItem;
            // with ItemCount 5, CurrentItem 1 gives FirstItem, 5 gives LastItem and 3 gives
            // NormalItem.
            if (ItemCount == 0) VisualStateManager.GoToState(this, "NoneItem", useTransitions);
            else if (ItemCount == 1) VisualStateManager.GoToState(this, "OneItem", useTransitions);
            else if (CurrentItem == 1) VisualStateManager.GoToState(this, "FirstItem", useTransitions);
            else if (ItemCount == CurrentItem) VisualStateManager.GoToState(this, "LastItem", useTransitions);
            else VisualStateManager.GoToState(this, "NormalItem", useTransitions);
        }
        /// <summary>
        /// These Goto methods write CurrentItem unchecked; prev at item 1 writes 0, and
        /// OnCurrentItemChanged sets it back to 1.
        /// </summary>
        private void GotoFirst()
        { CurrentItem = 1; }
        private void GotoLast()
        { CurrentItem = ItemCount; }
        private void GotoNext()
        { CurrentItem = CurrentItem + 1; }
        private void GotoPrev()
        { CurrentItem = CurrentItem - 1; }
        private void GotoNextPage()
        { CurrentItem = CurrentItem + PageSize; }
        private void GotoPrevPage()
        { CurrentItem = CurrentItem - PageSize; }

        private static void OnItemCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as ListSelectController;
            if (obj == null) return;
            // A count that becomes positive while CurrentItem is still 0 selects the first item;
            // the nested CurrentItem change updates the state, hence the return.
            if ((int)e.NewValue < 0) throw new Exception("项的数目不能小于0");
            if ((int)e.NewValue > 0 && obj.CurrentItem < 1)
            {
                obj.CurrentItem = 1;
                return;
            }

            // A shrinking list pulls the selection down: 20 items at position 15 cut to 10 sets
            // CurrentItem to 10 (LastItem), and a count of 0 sets it to 0.
            if (obj.CurrentItem > obj.ItemCount)
            {
                obj.CurrentItem = obj.ItemCount;
                return;
            }

            obj.UpdateStates(true);

           
        }
        private static void OnCurrentItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            var obj = sender as ListSelectController;
            if (obj == null) return;

            var newV = (int)e.NewValue;

            // With no items the only valid position is 0; any other value is replaced, and the
            // event is left to the nested call.
            if (obj.ItemCount == 0 && newV != 0)
            {
                obj.CurrentItem = 0;
                return;
            }

            if (obj.ItemCount != 0)
            {
                // With items, the valid range is 1 to ItemCount; an out-of-range write is replaced
                // by the nearest bound and returns without updating state or raising ItemChanged.
                if (newV < 1)
                {
                    obj.CurrentItem = 1;
                    return;
                }
                else if (newV > obj.ItemCount)
                {
                    obj.CurrentItem = obj.ItemCount;
                    return;
                }
            }

            obj.UpdateStates(true);

            if (obj.ItemChanged != null) obj.ItemChanged(obj, new myDataTypeDefi.CSValueChangedEventArgs(e.NewValue, e.OldValue));
        }
        private void ExeCommand(object para)
        {
            // The parameter is matched case-insensitively after ToString; null or unrecognised
            // values do nothing.
            if (para == null) return;

            switch (para.ToString().ToLower())
            {
                case "first":
                    GotoFirst();
                    break;
                case "last":
                    GotoLast();
                    break;
                case "prev":
                    GotoPrev();
                    break;
                case "next":
                    GotoNext();
                    break;
                case "prevpage":
                    GotoPrevPage();
                    break;
                case "nextpage":
                    GotoNextPage();
                    break;
            }
        }
    }
}
