/*
 * Edits one text per language. InitMultilingualContext loads MultilingualItem objects keyed by ID,
 * and InitItems builds one grid row per item, with its Title and a TextEditor bound two-way to the
 * item's Value. The control's own TextBox.TextProperty is bound to the item whose ID matches
 * CurrentLanguageID, so typing in either place updates the same item. OnApplyTemplate and
 * InitMultilingualContext both call InitItems, which returns until both the template's
 * ItemsPresenter grid and the items exist, so the two calls can come in either order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace taltanor.myThemes
{
    public class MultilingualEditor:PopupEditor
    {
        private Dictionary<string, MultilingualItem> _items;
        public MultilingualItem this[string key]
        {
            get
            {
                // Null or unknown keys give null instead of throwing.
                if (key == null || !_items.ContainsKey(key)) return null;
                return _items[key];
            }
        }

        private Grid _itemsPanel;

        public static readonly DependencyProperty CurrentLanguageIDProperty = DependencyProperty.Register("CurrentLanguageID", typeof(string), typeof(MultilingualEditor), new PropertyMetadata(null, new PropertyChangedCallback(
            OnCurrentLanguageIDChanged)));
        public string CurrentLanguageID
        {
            get { return GetValue(CurrentLanguageIDProperty) as string; }
            set { SetValue(CurrentLanguageIDProperty, value); }
        }

        static MultilingualEditor()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MultilingualEditor), new FrameworkPropertyMetadata(typeof(MultilingualEditor)));
           
        }

        private static void OnCurrentLanguageIDChanged(DependencyObject s, DependencyPropertyChangedEventArgs  e)
        {
            (s as MultilingualEditor).BindingCurrentLanguage();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template part must be a Grid named ItemsPresenter; otherwise _itemsPanel stays
            // null and no rows are built.
            _itemsPanel = Template.FindName("ItemsPresenter", this) as Grid;
            InitItems();
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // F8 opens the popup; Escape and F2 close it.
            if (e.Key == Key.F8) IsPopupOpen = true;
            else if (e.Key == Key.Escape||e.Key==Key.F2) IsPopupOpen = false;
        }
        protected override void OnIsPopupOpenChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPopupOpenChanged(e);
            if ((bool)e.NewValue)
            { 
                // Focus is moved through the dispatcher queue, so it happens after the current
                // open-state change has been processed and lands on the first focusable element in
                // the panel.
                Dispatcher.BeginInvoke(new Action(() => {
                    if(_itemsPanel!=null) _itemsPanel.MoveFocus(new TraversalRequest( FocusNavigationDirection.First));
                }));
            }

        }

        public List<MultilingualItem> GetValues()
        {
            return _items.Values.ToList<MultilingualItem>();
        }

        public void InitMultilingualContext(IEnumerable<MultilingualItem> datas)
        {
            // ToDictionary throws on a duplicate or null ID; passing null makes InitItems and
            // BindingCurrentLanguage return early, which leaves the existing rows and binding in
            // place.
            _items = datas!=null? datas.ToDictionary(x => x.ID):null;
            InitItems();
            BindingCurrentLanguage();
            
        }
        private void InitItems()
        {
            if (_itemsPanel == null || _items == null) return;
            // Clears first, so reapplying the template or loading new items rebuilds the rows
            // instead of adding to them.
            _itemsPanel.RowDefinitions.Clear();
            _itemsPanel.Children.Clear();
            int row = 0;
            foreach (MultilingualItem value in this._items.Values)
            {
                this._itemsPanel.RowDefinitions.Add(new RowDefinition());
                TextBlock block = new TextBlock
                {
                    Text = value.Title,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0.0, 2.0, 5.0, 5.0)
                };
                Grid.SetRow(block, row);
                // TextWrapping, AcceptsReturn and Height are copied once when the row is built,
                // while IsReadOnly and VerticalScrollBarVisibility are bound below and follow
                // later changes.
                TextEditor textBox = new TextEditor
                {
                    Margin = new Thickness(0.0, 0.0, 0.0, 5.0),
                    Width = 180.0,
                    TextWrapping = this.TextWrapping,
                    AcceptsReturn = this.AcceptsReturn,
                    Height = this.Height
                };
                Binding b = new Binding("Value");
                b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                b.Source = value;
                b.Mode = BindingMode.TwoWay;
                textBox.SetBinding(TextBox.TextProperty, b);
                b = new Binding("IsReadOnly");
                b.Source = this;
                textBox.SetBinding(TextBox.IsReadOnlyProperty, b);
                b = new Binding("VerticalScrollBarVisibility");
                b.Source = this;
                textBox.SetBinding(TextBox.VerticalScrollBarVisibilityProperty, b);
                Grid.SetRow(textBox, row);
                // Titles stay in the default column 0 and editors go to column 1.
                Grid.SetColumn(textBox, 1); 
                this._itemsPanel.Children.Add(block);
                this._itemsPanel.Children.Add(textBox);
                row++;
            }

            BindingCurrentLanguage();
        }
        private void BindingCurrentLanguage()
        {
            if (_items == null) return;
            // A blank language ID removes the text binding; an ID that is not among the items
            // leaves the previous binding in place.
            if (string.IsNullOrWhiteSpace(CurrentLanguageID))
            {
                ClearValue(TextBox.TextProperty);
                return;
            }
            if (!_items.ContainsKey(CurrentLanguageID)) return;
            
            MultilingualItem item = _items[CurrentLanguageID];
            Binding b = new Binding("Value");
            b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            b.Source =  item;
            b.Mode = BindingMode.TwoWay;
            this.SetBinding(TextBox.TextProperty,b);

        }
    }
}
