/*
 * A modal dialog that builds a new break-group condition or edits an existing one. The constructor
 * fills position toggles from the chosen number group and number toggles for the given range. It
 * pre-selects values from an existing condition, or defaults to all positions and a hit count of
 * 1. Selected numbers are appended as comma-joined groups separated by hyphens. OK validates the
 * positions, the groups and the hit counts, writes them into the condition and closes the dialog
 * with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using taltanor.CP.app;
using taltanor.myThemes;

namespace taltanor.common
{
    /// <summary>
    /// 断组设置窗口：选择位置、号码组与断组个数，生成或修改断组条件
    /// </summary>
    public partial class DuanZuSettingEditWindow : CSWindow
    {
        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
        /// <summary>
        /// 编辑的断组条件（确定后有效）
        /// </summary>
        public DataGroupPart_DuanZuCondition Condition { get; private set; }

        /// <summary>
        /// 号码组名称
        /// </summary>
        private string _numberGroup;

        /// <summary>
        /// Loads only the layout; the full constructor chains to it.
        /// </summary>
        public DuanZuSettingEditWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// minValue、maxValue 为可选号码范围（含）；给出 condition 时在其上修改，否则新建条件。
        /// </summary>
        public DuanZuSettingEditWindow(LotteryPlayType playType, int minValue, int maxValue, string numberGroup = "",
                                       DataGroupPart_DuanZuCondition condition = null) : this()
        {
            CurrentPlayType = playType;
            _numberGroup = numberGroup;
            Condition = condition;
            foreach (var pos in CoreApp.Current.CurrentLotteryInfo.NumberGroups[numberGroup])
            {
                // Only positions used by the play type get a toggle.
                if (playType.NumberIndexs.Contains(pos))
                    NumberPositionsPanel.Children.Add(new ToggleButton() { Content = CoreApp.Current.CurrentLotteryInfo.NumberInfos[pos].Name });
            }
            for (int i = minValue; i <= maxValue; i++)
            {
                var button = new ToggleButton() { Content = i.ToString() };
                button.SetStyleKey("ToggleButton_Select");
                NumbersPanel.Children.Add(button);
            }
            if (condition != null)
            {
                TextBox_Name.Text = condition.ConditionTitle;
                // Positions are re-checked by matching toggle names against the saved names.
                var positions = condition.Position.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (ToggleButton button in NumberPositionsPanel.Children)
                    button.IsChecked = positions.Contains(button.Content.ToString());
                TextEditor_Value.Text = condition.Value;
                TextEditor_HitCount.Text = condition.HitCount;
            }
            else
            {
                TextBox_Name.Text = numberGroup + "断组设置";
                foreach (ToggleButton button in NumberPositionsPanel.Children)
                    button.IsChecked = true;
                TextEditor_HitCount.Text = "1";
            }
        }

        /// <summary>
        /// 把选中的号码加为一组，追加到号码组文本
        /// </summary>
        private void Button_AddGroup_Click(object sender, RoutedEventArgs e)
        {
            var numbers = NumbersPanel.Children.OfType<ToggleButton>().Where(x => x.IsChecked == true).Select(x => x.Content.ToString()).ToList();
            if (numbers.Count == 0)
                return;
            string value = TextEditor_Value.Text.Trim();
            // For example, existing "1,2" with 3 and 4 selected becomes "1,2-3,4".
            TextEditor_Value.Text = (value.Length == 0 ? "" : value + "-") + numbers.ToSplitString(",");
            // The selection is cleared so the next group starts empty.
            foreach (ToggleButton button in NumbersPanel.Children)
                button.IsChecked = false;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            string position = NumberPositionsPanel.Children.OfType<ToggleButton>().Where(x => x.IsChecked == true).Select(x => x.Content.ToString()).ToSplitString(" ");
            if (position.Length == 0)
            {
                CSMessageBox.Show("请至少选择一个位置。");
                return;
            }
            if (string.IsNullOrWhiteSpace(TextEditor_Value.Text))
            {
                CSMessageBox.Show("请输入号码组。");
                return;
            }
            int count;
            var hits = TextEditor_HitCount.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Every entry must parse as an integer. Empty entries are already removed, so "1,,2"
            // passes and "1,a" is rejected.
            if (hits.Length == 0 || hits.Any(x => !int.TryParse(x, out count)))
            {
                CSMessageBox.Show("请正确输入断组个数。");
                return;
            }
            if (Condition == null)
                Condition = new DataGroupPart_DuanZuCondition(CurrentPlayType, _numberGroup);
            Condition.ConditionTitle = TextBox_Name.Text;
            Condition.Position = position;
            Condition.Value = TextEditor_Value.Text.Trim();
            // Re-joining drops empty entries; for example, "1,,2" is stored as "1,2".
            Condition.HitCount = hits.ToSplitString(",");
            // Setting DialogResult closes a window that was shown with ShowDialog.
            this.DialogResult = true;
        }
    }
}
