/*
 * A WPF tab control that adds a start menu, exposing dependency properties for the menu's
 * visibility, title, content, templates and button style, plus a flag that says whether the menu
 * content is open. The open flag is forced back to true whenever the control has no items and the
 * start menu is visible. Any other change of the flag raises StartMenuContentOpeneChanged. The
 * AddItem and RemoveItem overrides attach and detach a left-click handler on each tab item, and a
 * click on an item closes the menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace taltanor.myThemes
{
    public class CSMainTabControl : CSTabControl
    {
        public static readonly DependencyProperty StartMenuVisibilityProperty;
        /// <summary>
        /// Registered without metadata, so its default is the enum's zero value,
        /// Visibility.Visible.
        /// </summary>
        public static readonly DependencyProperty ExtendMenuVisibilityProperty;
        public Visibility ExtendMenuVisibility
        {
            get { return (Visibility)GetValue(ExtendMenuVisibilityProperty); }
            set { SetValue(ExtendMenuVisibilityProperty, value); }
        }
        public Visibility StartMenuVisibility
        {
            get { return (Visibility)GetValue(StartMenuVisibilityProperty); }
            set { SetValue(StartMenuVisibilityProperty, value); }
        }
        public static readonly DependencyProperty StartMenuTitleProperty;
        public object StartMenuTitle
        {
            get { return GetValue(StartMenuTitleProperty); }
            set { SetValue(StartMenuTitleProperty, value); }
        }

        public static readonly DependencyProperty StartMenuTitleTemplateProperty;
        public DataTemplate StartMenuTitleTemplate
        {
            get { return GetValue(StartMenuTitleTemplateProperty) as DataTemplate; }
            set { SetValue(StartMenuTitleTemplateProperty, value); }
        }

        public static readonly DependencyProperty StartMenuContentProperty;
        public object StartMenuContent
        {
            get { return GetValue(StartMenuContentProperty); }
            set { SetValue(StartMenuContentProperty, value); }
        }
        public static readonly DependencyProperty StartMenuContentTemplateProperty;
        public DataTemplate StartMenuContentTemplate
        {
            get { return GetValue(StartMenuContentTemplateProperty) as DataTemplate; }
            set { SetValue(StartMenuContentTemplateProperty, value); }
        }

        public static readonly DependencyProperty StartButtonStyleProperty;
        public Style StartButtonStyle
        {
            get { return GetValue(StartButtonStyleProperty) as Style; }
            set { SetValue(StartButtonStyleProperty, value); }
        }

        public static readonly DependencyProperty IsStartMenuContentOpenedProperty;
        public bool IsStartMenuContentOpened
        {
            get { return (bool)GetValue(IsStartMenuContentOpenedProperty); }
            set { SetValue(IsStartMenuContentOpenedProperty, Convert.ToBoolean(value)); }
        }
        /// <summary>
        /// Raised only for flag changes that the empty-control rule does not immediately reverse.
        /// </summary>
        public event EventHandler StartMenuContentOpeneChanged;

        static CSMainTabControl()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CSMainTabControl), new FrameworkPropertyMetadata(typeof(CSMainTabControl)));

            ExtendMenuVisibilityProperty   = DependencyProperty.Register("ExtendMenuVisibility", typeof(Visibility), typeof(CSMainTabControl));
            // Defaulting to Visible turns on the rule that keeps the menu open on an empty
            // control.
            StartMenuVisibilityProperty    = DependencyProperty.Register("StartMenuVisibility", typeof(Visibility), typeof(CSMainTabControl), new PropertyMetadata(Visibility.Visible));

            // The default title is a fixed string; any object can replace it, shown through
            // StartMenuTitleTemplate.
            StartMenuTitleProperty         = DependencyProperty.Register("StartMenuTitle", typeof(object), typeof(CSMainTabControl),new PropertyMetadata("开始"));
            StartMenuTitleTemplateProperty = DependencyProperty.Register("StartMenuTitleTemplate", typeof(DataTemplate), typeof(CSMainTabControl));
            StartMenuContentProperty       = DependencyProperty.Register("StartMenuContent", typeof(object), typeof(CSMainTabControl));
            StartMenuContentTemplateProperty = DependencyProperty.Register("StartMenuContentTemplate", typeof(DataTemplate), typeof(CSMainTabControl));
            StartButtonStyleProperty       = DependencyProperty.Register("StartButtonStyle", typeof(Style), typeof(CSMainTabControl));
            // The change callback routes every change of the flag to the virtual instance method
            // below, so subclasses can extend the reaction.
            IsStartMenuContentOpenedProperty = DependencyProperty.Register("IsStartMenuContentOpened", typeof(bool), typeof(CSMainTabControl), new PropertyMetadata(false, OnIsStartMenuContentOpenedChanged));
        }
        private static void OnIsStartMenuContentOpenedChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type, so the sender is a CSMainTabControl or a
            // subclass.
            CSMainTabControl tab = s as CSMainTabControl;
            tab.OnIsStartMenuContentOpenedChanged();
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override void AddItem(int index, CSTabItem item)
        {
            // Each added item gets the click handler that closes the start menu.
            item.MouseLeftButtonDown += new MouseButtonEventHandler(item_MouseLeftButtonDown);
            base.AddItem(index, item);
        }
        protected override void RemoveItem(CSTabItem item)
        {
            // A new delegate for the same instance method compares equal to the one added, so this
            // detaches the handler attached in AddItem.
            item.MouseLeftButtonDown -= new MouseButtonEventHandler(item_MouseLeftButtonDown);
            // This check runs before base.RemoveItem, so it reads Items.Count as it stands before
            // this item is taken out.
            if (this.Items.Count == 0 && this.StartMenuVisibility == Visibility.Visible) this.IsStartMenuContentOpened = true;
            base.RemoveItem(item);
        }
        void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When the menu is already closed there is nothing to do.
            if (!this.IsStartMenuContentOpened) return;
            this.IsStartMenuContentOpened = false;
        }
        protected virtual void OnIsStartMenuContentOpenedChanged()
        {
            // Example: with zero items and a visible menu, setting the flag to false enters here,
            // and the flag is set back to true. That change re-enters this method, which now skips
            // this block and raises the event once for the final true value. The outer call
            // returns without raising it.
            if (this.Items.Count == 0 && !this.IsStartMenuContentOpened && StartMenuVisibility == Visibility.Visible)
            {
                this.IsStartMenuContentOpened = true;
                return;
            }

            // With no subscribers the event is null, so nothing is raised.
            if (this.StartMenuContentOpeneChanged == null) return;

            this.StartMenuContentOpeneChanged(this, new EventArgs());
        }
    }
}
