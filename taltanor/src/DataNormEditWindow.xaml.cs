/*
 * Lists every indicator from the norm manager but lets only the custom group be edited. Selecting
 * an indicator fills the form, and built-in indicators stay read-only. Save and Delete go through
 * the norm manager and then reload the list. Whenever nothing ends up selected, the form resets to
 * a blank new custom indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// 工具箱：查看全部指标，新建、修改、删除用户的自定义指标（分组为“自定义系列”）
    /// </summary>
    public partial class DataNormEditWindow : CSWindow
    {
        public DataNormEditWindow()
        {
            InitializeComponent();
            LoadNorms(null);
        }

        private CoreNormManager NormManager
        {
            get { return CoreApp.CurApp.CurClient.NormManager; }
        }

        /// <summary>
        /// 载入指标列表并选中指定名称的指标
        /// </summary>
        private void LoadNorms(string selectedName)
        {
            // Replaces the items source and then selects by name, which fills the form through
            // ListBox_Norms_SelectionChanged; a null or unknown name leaves no selection and falls
            // back to the blank new form.
            List<LotteryDataNorm> norms = NormManager.GetDataNormList();
            ListBox_Norms.ItemsSource = norms;
            ListBox_Norms.SelectedItem = norms.FirstOrDefault(x => x.Name == selectedName);
            if (ListBox_Norms.SelectedItem == null)
                button_New_Click(null, null);
        }

        private void ListBox_Norms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LotteryDataNorm norm = ListBox_Norms.SelectedItem as LotteryDataNorm;
            // Clearing the selection in button_New_Click also arrives here with null, and the form
            // is left as that method set it.
            if (norm == null)
                return;
            // 系统预置指标只能查看
            bool custom = norm.Group == LotteryDataNorm.CUSTOMGROUP;
            tbk_Group.Text = norm.Group;
            txt_Name.Text = norm.Name;
            txt_Expression.Text = norm.Expression;
            txt_MinValue.Text = norm.MinValue.ToString();
            txt_MaxValue.Text = norm.MaxValue.ToString();
            txt_Tip.Text = norm.Tip;
            // The name is read-only for every existing indicator, so a save always writes under
            // the name shown.
            txt_Name.IsReadOnly = true;
            txt_Expression.IsReadOnly = txt_MinValue.IsReadOnly = txt_MaxValue.IsReadOnly = txt_Tip.IsReadOnly = !custom;
            button_Save.IsEnabled = button_Delete.IsEnabled = custom;
            tbk_Message.Text = "";
        }

        private void button_New_Click(object sender, RoutedEventArgs e)
        {
            ListBox_Norms.SelectedItem = null;
            tbk_Group.Text = LotteryDataNorm.CUSTOMGROUP;
            txt_Name.Text = txt_Expression.Text = txt_MinValue.Text = txt_MaxValue.Text = txt_Tip.Text = "";
            txt_Name.IsReadOnly = txt_Expression.IsReadOnly = txt_MinValue.IsReadOnly = txt_MaxValue.IsReadOnly = txt_Tip.IsReadOnly = false;
            button_Save.IsEnabled = true;
            button_Delete.IsEnabled = false;
            tbk_Message.Text = "";
        }

        private void button_Check_Click(object sender, RoutedEventArgs e)
        {
            ObjectResult result = NormManager.CheckNormCode(txt_Expression.Text);
            // Only ResultCode.计算出指标 counts as valid code; any other result shows its Remarks and
            // Data.
            tbk_Message.Text = result.Result == ResultCode.计算出指标 ? "指标代码正确。" : result.Remarks + "：" + result.Data;
        }

        private void button_Save_Click(object sender, RoutedEventArgs e)
        {
            string name = txt_Name.Text.Trim();
            float minValue, maxValue;
            // The name is trimmed before this check, so a name made only of spaces is rejected.
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(txt_Expression.Text))
            {
                tbk_Message.Text = "请填写指标名称和代码。";
                return;
            }
            // 指标遗漏等分析按最小值到最大值列出各值，所以两者都要填写
            if (!float.TryParse(txt_MinValue.Text, out minValue) || !float.TryParse(txt_MaxValue.Text, out maxValue) || minValue > maxValue)
            {
                // Equal values pass, e.g. minimum 5 and maximum 5; only a minimum above the
                // maximum is refused.
                tbk_Message.Text = "最小值、最大值须为数字，且最小值不大于最大值。";
                return;
            }
            LotteryDataNorm norm = new LotteryDataNorm(name)
            {
                Expression = txt_Expression.Text.Trim(),
                MinValue = minValue,
                MaxValue = maxValue,
                Tip = txt_Tip.Text,
                Index = Int32.MaxValue,
                FN = new List<float>(0),
                EnablePlan = true
            };
            // Any non-zero Result counts as a failure and leaves the form as typed, so the user
            // can correct it.
            ObjectResult result = NormManager.SaveCustomNorm(norm);
            if (result.Result != 0)
            {
                tbk_Message.Text = result.Remarks;
                return;
            }
            // Reloading with the saved name reselects it, which refills the form from the stored
            // indicator.
            LoadNorms(name);
            tbk_Message.Text = "已保存。";
        }

        private void button_Delete_Click(object sender, RoutedEventArgs e)
        {
            LotteryDataNorm norm = ListBox_Norms.SelectedItem as LotteryDataNorm;
            // Does nothing when no indicator is selected or the user does not answer Yes.
            if (norm == null || CSMessageBox.Show("确定删除指标“" + norm.Name + "”吗？", "删除指标", this, CSMesType.Question, CSMesButtons.YesNo) != CSMesResult.Yes)
                return;
            ObjectResult result = NormManager.DeleteCustomNorm(norm);
            if (result.Result != 0)
            {
                tbk_Message.Text = result.Remarks;
                return;
            }
            // With no selection left, LoadNorms resets to the blank new form.
            LoadNorms(null);
        }

        private void button_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
