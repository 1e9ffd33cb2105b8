/*
 * Shows a modal grid of toggle buttons, one for each key of the given dictionary and labelled with
 * its value, and returns the checked keys as an ascending comma-separated string.
 * ShowNumberSelectDaliog is the entry point: it parses the current selection with ParseValue to
 * pre-check buttons, applies the optional title, tip and count limits, shows the window and
 * returns Result. The select-all, select-none and invert handlers only flip buttons. The OK
 * handler enforces the limits and sets Result, so Result stays null when the dialog is cancelled
 * or closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using taltanor.myThemes;

namespace taltanor.common
{
    /// <summary>
    /// 号码选择窗口：每个号码一个按钮，确定后返回所选号码（升序、逗号分隔）
    /// </summary>
    public partial class NumberSelectWindow : CSWindow
    {
        /// <summary>
        /// 号码与其按钮
        /// </summary>
        private Dictionary<int, ToggleButton> _buttons = new Dictionary<int, ToggleButton>();

        /// <summary>
        /// 最少、最多可选个数，为空时不限
        /// </summary>
        private int? _minCount, _maxCount;

        /// <summary>
        /// 选择结果，取消时为空
        /// </summary>
        public string Result { get; private set; }

        public NumberSelectWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示号码选择对话框。value 为已选号码（逗号分隔，可含 a-b 区间），取消时返回空。
        /// </summary>
        public static string ShowNumberSelectDaliog(Dictionary<int, string> items, string value, string tip,
            int? minCount = null, int? maxCount = null, string title = null, Window window = null)
        {
            NumberSelectWindow win = new NumberSelectWindow();
            // The limits are kept in fields because only the OK handler reads them, after the
            // dialog is shown.
            win._minCount = minCount;
            win._maxCount = maxCount;
            if (title != null)
                win.Title = title;
            if (!string.IsNullOrWhiteSpace(tip))
            {
                win.TextBlock_Tip.Text = tip;
                win.TextBlock_Tip.Visibility = Visibility.Visible;
            }
            // Selected numbers that are not keys of items get no button and so drop out of the
            // result.
            List<int> selected = ParseValue(value);
            foreach (var item in items)
            {
                var button = new ToggleButton() { Content = item.Value, IsChecked = selected.Contains(item.Key) };
                button.SetStyleKey("ToggleButton_Select");
                // Dictionary.Add throws on a duplicate key, but the keys come from a dictionary
                // and are already unique.
                win._buttons.Add(item.Key, button);
                win.WrapPanel_Items.Children.Add(button);
            }
            // Without an owner window the dialog is centred on the screen.
            if (window != null)
            {
                win.Owner = window;
            }
            else
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            win.ShowDialog();
            return win.Result;
        }

        /// <summary>
        /// 解析 "1-3,5" 形式的号码为号码列表；无法解析的部分忽略
        /// </summary>
        public static List<int> ParseValue(string value)
        {
            List<int> list = new List<int>();
            if (string.IsNullOrWhiteSpace(value))
                return list;
            foreach (var part in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A range such as "3-5" splits into two parts and adds 3, 4 and 5, while a
                // reversed range such as "5-3" adds nothing because the loop never runs. The
                // empty-entry option drops a leading minus, so "-2" reads as 2, and "1-2-3" has
                // three parts and is ignored.
                var no = part.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                int s, e;
                if (no.Length == 2 && int.TryParse(no[0], out s) && int.TryParse(no[1], out e))
                {
                    for (int j = s; j <= e; j++)
                        list.Add(j);
                }
                else if (no.Length == 1 && int.TryParse(no[0], out s))
                {
                    list.Add(s);
                }
            }
            return list;
        }

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var button in _buttons.Values)
                button.IsChecked = true;
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (var button in _buttons.Values)
                button.IsChecked = false;
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            // Inverts each button; an unset (null) state counts as unchecked and becomes checked.
            foreach (var button in _buttons.Values)
                button.IsChecked = button.IsChecked != true;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Sorting by key makes the result ascending whatever order the items were given in.
            var keys = _buttons.Where(x => x.Value.IsChecked == true).Select(x => x.Key).OrderBy(x => x).ToList();
            // Example: with _minCount 2 and one number checked, the message is shown and the
            // dialog stays open.
            if (_minCount != null && keys.Count < _minCount.Value)
            {
                CSMessageBox.Show("请至少选择" + _minCount.Value + "个号码。");
                return;
            }
            if (_maxCount != null && keys.Count > _maxCount.Value)
            {
                CSMessageBox.Show("最多只能选择" + _maxCount.Value + "个号码。");
                return;
            }
            // Checked keys 7, 2 and 5 come out as "2,5,7".
            Result = keys.ToSplitString(",");
            this.DialogResult = true;
        }
    }
}
