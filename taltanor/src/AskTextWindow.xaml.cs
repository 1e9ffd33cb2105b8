/*
 * Modal prompt that asks the user for one line of text, with an optional remark and an optional
 * validation callback. The static Show builds the window, centers it on an owner when one is
 * given, runs it as a dialog and returns the text on acceptance or null otherwise. The OK button
 * and the Enter key set DialogResult to true only after validation passes. The Cancel button and
 * the Escape key set it to false, and either assignment closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// AskTextWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AskTextWindow : CSWindow
    {
        /// <summary>
        /// Validation callback. When it is null, the OK button only rejects blank text. When it is
        /// set, it alone decides for the OK button, and a false return keeps the dialog open
        /// without any message from this class.
        /// </summary>
        private Func<string, bool> _checkFunc;

        public string Text
        {
            get { return AskTextBox.Text; }
            set { AskTextBox.Text = value; }
        }

        public string Remark
        {
            get { return RemarkTextBlock.Text; }
            set
            {
                RemarkTextBlock.Text = value;
                // Collapsed rather than Hidden, so an empty remark takes no layout space.
                RemarkTextBlock.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public AskTextWindow(string title, string remark = "", string text = "", Func<string, bool> checkFunc = null)
        {
            this.InitializeComponent();
            // Set through the property rather than the text block, so the remark's visibility
            // follows the value.
            this.Remark = remark;
            this.Title = title;
            this.Text = text;
            _checkFunc = checkFunc;
        }

        public static string Show(string title, string remark = "", string text = "", Func<string, bool> checkFunc = null, Window owner = null)
        {
            AskTextWindow wnd = new AskTextWindow(title, remark, text, checkFunc);
            if (owner != null)
            {
                wnd.Owner = owner;
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            // ShowDialog returns bool?, and both false and null give a null result. With a
            // callback, the OK button can accept an empty string, so null is what marks a cancel.
            if (wnd.ShowDialog() == true)
            {
                return wnd.Text;
            }
            return null;
        }

        private void button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Only here, without a callback, is whitespace-only text rejected with a warning. With
            // a callback, the callback's answer is the whole test.
            if (_checkFunc == null && string.IsNullOrWhiteSpace(this.Text))
            {
                CSMessageBox.Show("输入不能为空！", "提示", this, CSMesType.Warning);
                return;
            }
            else if (_checkFunc != null && !_checkFunc(this.Text))
            {
                return;
            }
            this.DialogResult = true;
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void AskTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Unlike the OK button, Enter rejects blank text before the callback is asked, so
                // the callback never sees whitespace-only text on this path.
                if (string.IsNullOrWhiteSpace(this.Text))
                {
                    CSMessageBox.Show("请输入文本", "提示", this, CSMesType.Warning);
                }
                else if (_checkFunc == null || _checkFunc(this.Text))
                {
                    this.DialogResult = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

    }
}
