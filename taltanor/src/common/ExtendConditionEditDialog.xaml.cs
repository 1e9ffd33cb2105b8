/*
 * Edits an extend condition from typed code. The constructor fills the name, code and negation
 * controls either from an existing condition or from defaults. The OK handler validates the
 * trimmed code in two stages through the current client's norm manager before it writes anything
 * back. The first stage must report a computed norm, and its Data, when it is a list of strings,
 * becomes the condition's dependency list. The second stage checks the code against the current
 * play type, and only after both pass is Condition created (if null) or changed in place and
 * DialogResult set to true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor.common
{
    /// <summary>
    /// 扩展条件编辑窗口：输入条件代码，检查通过后生成或修改扩展条件
    /// </summary>
    public partial class ExtendConditionEditWindow : CSWindow
    {
        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
        /// <summary>
        /// 编辑的扩展条件（确定后有效）
        /// </summary>
        public DataGroupPart_ExtendCondition Condition { get; private set; }

        public ExtendConditionEditWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 给出 condition 时在其上修改，否则新建条件；code 为新条件的初始代码。
        /// </summary>
        public ExtendConditionEditWindow(LotteryPlayType playType, DataGroupPart_ExtendCondition condition, string code = null) : this()
        {
            CurrentPlayType = playType;
            Condition = condition;
            // An existing condition is shown as it is and the code argument is ignored; a new
            // condition starts with a default title and the given code, or empty text when code is
            // null.
            if (condition != null)
            {
                TextBox_Name.Text = condition.ConditionTitle;
                TextEditor_Code.Text = condition.Value;
                CheckBox_TheNot.IsChecked = condition.TheNot;
            }
            else
            {
                TextBox_Name.Text = "扩展条件";
                TextEditor_Code.Text = code ?? "";
            }
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Trimming makes whitespace-only input count as empty, and the trimmed text is what
            // gets stored in the condition.
            string code = TextEditor_Code.Text.Trim();
            if (code.Length == 0)
            {
                CSMessageBox.Show("请输入条件代码。");
                return;
            }
            var normManager = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager;
            var checkResult = normManager.CheckNormCode(code);
            if (checkResult.Result != ResultCode.计算出指标)
            {
                // Shows the text of Data when it is present, with Remarks as the caption;
                // otherwise Remarks is used for both.
                CSMessageBox.Show(checkResult.Data != null ? checkResult.Data.ToString() : checkResult.Remarks, checkResult.Remarks);
                return;
            }
            var playTypeResult = normManager.CheckExpForPlayType(code, CurrentPlayType);
            // A Result of 0 means the play type refuses the expression, and Remarks then names the
            // refused norm in the message.
            if (playTypeResult.Result == 0)
            {
                CSMessageBox.Show("“" + CurrentPlayType.TypeName + "” 不允许 “" + playTypeResult.Remarks + "” 指标。");
                return;
            }
            // Reached only after both checks pass, so a refused edit leaves an existing condition
            // untouched.
            if (Condition == null)
                Condition = new DataGroupPart_ExtendCondition(CurrentPlayType);
            Condition.ConditionTitle = TextBox_Name.Text;
            Condition.Value = code;
            // The as cast yields null when Data is not a List<string>, and the condition then has
            // no dependency list.
            Condition.DependencyNormNames = checkResult.Data as List<string>;
            Condition.TheNot = CheckBox_TheNot.IsChecked == true;
            this.DialogResult = true;
        }
    }
}
