/*
 * A WPF button subclass that stores an arbitrary object and an enable flag as dependency
 * properties, takes its default style from a style keyed on its own type, and raises Click on
 * hover; an event-args class carries one parameter object.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace taltanor.myThemes
{
    public class CommandContainer : Button
    {
        #region CommandControl
        /// <summary>
        /// No change callback is registered, so setting this only stores the value for bindings or
        /// templates to read.
        /// </summary>
        public static readonly DependencyProperty CommandControlProperty =
            DependencyProperty.Register("CommandControl", typeof(object), typeof(CommandContainer), new PropertyMetadata((PropertyChangedCallback)null));
       
        public object CommandControl
        {
            get
            {
                return this.GetValue(CommandControlProperty);
            }
            set
            {
                this.SetValue(CommandControlProperty, value);
            }
        }
        #endregion
        #region CommandControlEnable
        /// <summary>
        /// Defaults to true until set or bound.
        /// </summary>
        public static readonly DependencyProperty CommandControlEnableProperty =
            DependencyProperty.Register("CommandControlEnable", typeof(bool), typeof(CommandContainer), new PropertyMetadata(true));
         
        public bool CommandControlEnable
        {
            get
            {
                return (bool)this.GetValue(CommandControlEnableProperty);
            }
            set
            {
                this.SetValue(CommandControlEnableProperty, Convert.ToBoolean(value));
            }
        }
        #endregion
        static CommandContainer()
        {
            // Without this override the control would inherit Button's default style instead of
            // one keyed on CommandContainer.
            DefaultStyleKeyProperty.OverrideMetadata
                (typeof(CommandContainer), 
                new FrameworkPropertyMetadata(typeof(CommandContainer)));
         }
        public CommandContainer()
            :base()
        {
            // Hover mode raises Click as soon as the pointer enters, with no press needed.
            ClickMode = System.Windows.Controls.ClickMode.Hover;
        }
        
    }

    /// <summary>
    /// Carries whatever object is passed to the constructor.
    /// </summary>
    public class CommandExecutedEventArgs : EventArgs
    {
        private object parameters;
        public object Parameters { get => parameters; set => parameters = value; }
        public CommandExecutedEventArgs(object para)
            : base()
        {
            Parameters = para;
        }
        
    }
}
