/*
 * Dialog that lets the user edit one output condition: which number positions it covers, which
 * number values it accepts and which hit counts count as a match. The constructor collects the
 * position names for the chosen number group and has Init build a toggle for each position, each
 * value from min to max and each hit count. It then checks toggles from an existing condition's
 * stored strings or from a fresh condition's defaults. While the user changes positions, the set
 * of visible hit-count boxes follows the number of checked positions. On OK, BuildCondition writes
 * the selections back onto Condition as joined strings, and the dialog closes with a true result
 * only if every group has a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using taltanor.CP.app;
using taltanor.common;
using taltanor.myThemes;

namespace taltanor
{
    public partial class OutputSettingEditWindow : CSWindow
    {
        /// <summary>
        /// 获表格数字的最小值
        /// </summary>
        private int _minValue;

        /// <summary>
        /// 获表格数字的最大值
        /// </summary>
        private int _maxValue;

        /// <summary>
        /// Display names of the group's positions that the play type also uses, in the group's
        /// order; one position toggle and one extra hit-count box are created per entry.
        /// </summary>
        private List<string> numberPositions;

        /// <summary>
        /// Stays false while the constructor checks toggles from the condition, so the position
        /// handlers skip recomputing hit-count visibility until loading is done.
        /// </summary>
        private bool hasLoadCondition = false;

        public LotteryPlayType CurrentPlayType { get; private set; }
        /// <summary>
        /// When a condition is passed in, this is that same object, so BuildCondition's writes land
        /// on the caller's instance.
        /// </summary>
        public DataGroupPart_OutputCondition Condition { get; private set; }

        public OutputSettingEditWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// minValue and maxValue bound the value toggles inclusively; numberGroup must be a key of
        /// the lottery's NumberGroups, or the dictionary lookup throws.
        /// </summary>
        public OutputSettingEditWindow(LotteryPlayType playType, int minValue, int maxValue, string numberGroup = "",
                                       DataGroupPart_OutputCondition condition = null):this()
        {
            CurrentPlayType = playType;
            this._maxValue = maxValue;
            this._minValue = minValue;
            Dictionary<string, List<int>> NumberGroups = CoreApp.Current.CurrentLotteryInfo.NumberGroups;

            numberPositions = new List<string>();
            // Keeps only group positions present in the play type's index list; for example, a
            // group of positions 0 to 4 with a play type using 0, 1 and 2 yields three names.
            foreach (var pos in NumberGroups[numberGroup])
            {
                if (CurrentPlayType.NumberIndexs.Contains(pos))
                    numberPositions.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[pos].Name);
            }            

            // Init must run before loading, since the loops below find toggles by their panel
            // index or content.
            Init();

            if (condition != null)
            {
                Condition = condition;
                this.TextBox_Name.Text = Condition.ConditionTitle;
                //加载位置Condition
                if(!string.IsNullOrWhiteSpace(Condition.Position))
                {
                    // Stored positions are names separated by spaces, matched against each
                    // position toggle's text; a name with no matching toggle is ignored.
                    string[] positions = Condition.Position.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries);
                    foreach(string pos in positions)
                    {
                        foreach(ToggleButton button in NumberPositionsPanel.Children)
                        {
                            if(button.Content.ToString().Equals(pos))
                            {
                                button.IsChecked = true;
                            }
                        }
                    }
                }else
                {
                    // An empty stored position list is loaded as all positions checked.
                    foreach(ToggleButton button in NumberPositionsPanel.Children)
                    {
                        button.IsChecked = true;
                    }
                }
                //加载值Condition
                string[] values = Condition.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Values map to toggles by offset from the minimum: with a minimum of 1, the
                // stored "05" checks the toggle at index 4, which shows 05.
                foreach (string v in values)
                {
                    (NumbersPanel.Children[Convert.ToInt32(v) - _minValue] as ToggleButton).IsChecked = true;
                }

                //加载命中条件
                string[] hitNumbers = Condition.HitCount.Split(new char[] {',' }, StringSplitOptions.RemoveEmptyEntries);
                // A hit count is its own panel index, since the boxes run 0, 1, 2 and so on;
                // CheckBox derives from ToggleButton, so the cast holds.
                foreach (string n in hitNumbers)
                {
                    (HitCountPanel.Children[Convert.ToInt32(n)] as ToggleButton).IsChecked = true;
                }
                
            }
            else
            {
                // A fresh condition supplies the default title and positions; no value toggle is
                // checked.
                Condition = new DataGroupPart_OutputCondition(this.CurrentPlayType, numberGroup);

                this.TextBox_Name.Text = Condition.ConditionTitle;

                if (!string.IsNullOrWhiteSpace(Condition.Position))
                {
                    string[] positions = Condition.Position.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string pos in positions)
                    {
                        foreach (ToggleButton button in NumberPositionsPanel.Children)
                        {
                            if (button.Content.ToString().Equals(pos))
                            {
                                button.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    foreach (ToggleButton button in NumberPositionsPanel.Children)
                    {
                        button.IsChecked = true;
                    }
                }

                //默认命中个数为零
                (HitCountPanel.Children[0] as ToggleButton).IsChecked = true;
            }
            // From here on, every position toggle change, including the bulk position buttons,
            // refreshes hit-count visibility.
            hasLoadCondition = true;

            //根据前面所选的位置，设置命中个数选项中可选的项
            UpdateHitCheckBoxVisible();
            
        }

        /// <summary>
        /// Builds all toggles once; the constructor relies on NumbersPanel index i holding value
        /// _minValue + i and HitCountPanel index i holding hit count i.
        /// </summary>
        private void Init()
        {
            foreach(var str in numberPositions)
            {
                var button = new ToggleButton() { Content = str };
                button.SetStyleKey("ToggleButton_Selecti");
                button.Checked +=new RoutedEventHandler(positionbutton_Checked);
                button.Unchecked += new RoutedEventHandler(positionbutton_Unchecked);
                NumberPositionsPanel.Children.Add(button);
            }

            for (int i = _minValue; i <= _maxValue; i++)
            {
                // Values are zero-padded to the lottery's number length; for example, a length of
                // 2 formats 7 as "07", and this text is what BuildCondition stores.
                var button = new ToggleButton() { Content = i.ToString(@"d" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString()) };
                button.SetStyleKey("ToggleButton_Select");
                NumbersPanel.Children.Add(button);
            }

            // Creates numberPositions.Count + 1 boxes, from 0 up to every position; for example,
            // four boxes for three positions.
            for(int i = 0;i <= numberPositions.Count;i++)
            {
                var checkbox = new CheckBox() { Content = i.ToString() };
                HitCountPanel.Children.Add(checkbox);
            }

            //如果选项少于等于3个。就把选项按钮栏给隐藏掉
            StackPanel_SelectData.Visibility = NumbersPanel.Children.Count > 3 ? Visibility.Visible : Visibility.Collapsed;
            // With three or fewer entries, the bulk-select bar for that panel is collapsed.
            StackPanel_SelectData2.Visibility = HitCountPanel.Children.Count > 3 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void positionbutton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!hasLoadCondition) return;
            UpdateHitCheckBoxVisible();
        }

        private void positionbutton_Checked(object sender, RoutedEventArgs e)
        {
            if (!hasLoadCondition) return;
            UpdateHitCheckBoxVisible();
        }

        /// <summary>
        /// Shows hit-count boxes from 0 up to the number of checked positions and collapses the
        /// rest. With two positions checked, visibleCount ends at 3 and boxes 0, 1 and 2 stay
        /// visible. Collapsed boxes keep their checked state, but BuildCondition ignores them.
        /// </summary>
        private void UpdateHitCheckBoxVisible()
        {
            int visibleCount = 1;
            foreach (ToggleButton button in NumberPositionsPanel.Children)
            {
                if (button.IsChecked == true)
                {
                    visibleCount++;
                }
            }
            for (int i = 0; i < HitCountPanel.Children.Count; i++)
            {
                CheckBox check = HitCountPanel.Children[i] as CheckBox;
                if (i >= visibleCount)
                {
                    check.Visibility = Visibility.Collapsed;
                }
                else
                {
                    check.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Reads the three panels into strings and validates each. It shows a message and returns
        /// false at the first empty group. Nothing is written to Condition until all three checks
        /// pass, so a failed attempt leaves it unchanged.
        /// </summary>
        private bool BuildCondition()
        {
            StringBuilder sbPosition = new StringBuilder();
            string position;
            foreach(ToggleButton button in NumberPositionsPanel.Children)
            {
                if(button.IsChecked == true)
                {
                    sbPosition.Append(button.Content.ToString());
                    sbPosition.Append(" ");
                }
            }
            if(sbPosition.Length == 0)
            {
                CSMessageBox.Show("请至少选择一个位置。");
                return false;
            }else
            {
                // Trimming drops the trailing separator, so two checked positions give two names
                // joined by one space.
                position = sbPosition.ToString().Trim(new char[] { ' ' });
            }
            
            StringBuilder sb = new StringBuilder();
            string value;
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                if (button.IsChecked == true)
                {
                    sb.Append(button.Content.ToString());
                    sb.Append(",");
                }
            }
            if (sb.Length == 0)
            {
                CSMessageBox.Show("请至少选择一个号码。");
                return false;
            }else
            {
                // Values are stored comma-separated in their padded form, for example "01,03,05".
                value = sb.ToString().Trim(new char[] { ',' });
            }
            sb = new StringBuilder();
            foreach(ToggleButton button in HitCountPanel.Children)
            {
                // Only visible boxes count, so a hit count larger than the number of checked
                // positions is dropped even if it is still checked from before.
                if(button.Visibility == Visibility.Visible)
                {
                    if (button.IsChecked == true)
                    {
                        sb.Append(button.Content.ToString());
                        sb.Append(",");
                    }
                }
            }
            if(sb.Length == 0)
            {
                CSMessageBox.Show("请选择命中的个数。");
                return false;
            }

            // The title is taken as typed, with no check for empty text.
            Condition.ConditionTitle = TextBox_Name.Text;
            Condition.Position = position;
            Condition.Value = value;
            Condition.HitCount = sb.ToString().Trim(new char[] { ',' });
            return true;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            //创建条件
            if (BuildCondition())
            {
                // Setting DialogResult closes a window shown with ShowDialog and returns true to
                // the caller; after a failed build the dialog stays open.
                this.DialogResult = true;
            }
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with false; cancel never calls BuildCondition, so Condition keeps its values.
            this.DialogResult = false;
        }

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                button.IsChecked = true;
            }
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                button.IsChecked = false;
            }
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                // Inverts every value toggle; IsChecked is always true or false here because these
                // toggles are not three-state.
                button.IsChecked = !button.IsChecked.Value;
            }
        }

        /// <summary>
        /// Checks values above the midpoint of the range: for 0 to 9 the midpoint is 4.5, so 5 to 9
        /// are checked. Convert.ToInt32 parses the zero-padded text.
        /// </summary>
        private void Button_SelectDa_Click(object sender, RoutedEventArgs e)
        {
            float avg = (_maxValue + _minValue) / 2f;
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                int v = Convert.ToInt32(button.Content);
                button.IsChecked = (v > avg);
            }
        }

        /// <summary>
        /// Checks values below the midpoint. When the midpoint is a whole number, for example 6 for
        /// the range 1 to 11, that value is unchecked by both this and the previous handler.
        /// </summary>
        private void Button_SelectXiao_Click(object sender, RoutedEventArgs e)
        {
            float avg = (_maxValue + _minValue) / 2f;
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                int v = Convert.ToInt32(button.Content);
                button.IsChecked = (v < avg);
            }
        }

        /// <summary>
        /// Checks odd values and unchecks all others.
        /// </summary>
        private void Button_SelectDan_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                int v = Convert.ToInt32(button.Content);
                button.IsChecked = (v % 2 == 1);
            }
        }

        /// <summary>
        /// Checks even values and unchecks all others.
        /// </summary>
        private void Button_SelectShuang_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                int v = Convert.ToInt32(button.Content);
                button.IsChecked = (v % 2 == 0);
            }
        }
        #region 命中个数
        /// <summary>
        /// Also checks collapsed boxes; BuildCondition skips them, so only the visible ones end up
        /// stored.
        /// </summary>
        private void Button_SelectAll2_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in HitCountPanel.Children)
            {
                button.IsChecked = true;
            }
        }

        private void Button_SelectNone2_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in HitCountPanel.Children)
            {
                button.IsChecked = false;
            }
        }

        /// <summary>
        /// Inverts every hit-count box, collapsed ones included.
        /// </summary>
        private void Button_SelectBack2_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in HitCountPanel.Children)
            {
                button.IsChecked = !button.IsChecked.Value;
            }
        }
        #endregion
        #region 位置选项
        /// <summary>
        /// Each changed position toggle fires its Checked or Unchecked handler, so hit-count
        /// visibility follows every bulk change.
        /// </summary>
        private void Button_SelectNone3_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumberPositionsPanel.Children)
            {
                button.IsChecked = false;
            }
        }

        private void Button_SelectAll3_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumberPositionsPanel.Children)
            {
                button.IsChecked = true;
            }
        }

        /// <summary>
        /// Inverting positions also changes how many hit-count boxes are visible, through the same
        /// handlers.
        /// </summary>
        private void Button_SelectBack3_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumberPositionsPanel.Children)
            {
                button.IsChecked = !button.IsChecked.Value;
            }
        }
        #endregion
    }
}
