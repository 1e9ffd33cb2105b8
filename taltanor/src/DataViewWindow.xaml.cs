/*
 * Lists every stored draw, newest first, and offers new, edit, delete, copy, import, export and
 * save actions that all go through the client's data manager. The grid is refreshed only by the
 * DataSourceChanged event subscribed in the constructor. Edits, deletions and imports therefore
 * show up without any refresh call after them. Closing only hides the window, so the instance and
 * its subscription persist. Delete failures are reported through ShowResult, and import exceptions
 * are caught and shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// 开奖数据窗口
    /// </summary>
    public partial class DataViewWindow : CSWindow
    {
        public DataViewWindow()
        {
            InitializeComponent();

            // The list follows the data manager, newest draw first.
            CoreApp.CurApp.CurClient.DataManager.DataSourceChanged += DataManager_DataSourceChanged;
            // Initial fill. Every later refresh comes from the event handler.
            ShowData();
        }

        /// <summary>
        /// Closing only hides the window, so the shared instance (Public.mydvw) can be shown again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close keeps the window and its DataSourceChanged handler alive;
            // hiding it does not detach the handler.
            e.Cancel = true;
            this.Hide();
        }

        #region 内部方法

        /// <summary>
        /// 显示开奖数据
        /// </summary>
        private void ShowData()
        {
            var dataSource = CoreApp.CurApp.CurClient.DataManager.DataSource;
            // The static Enumerable.Reverse builds a new reversed sequence. It avoids binding to
            // List<T>.Reverse, which reverses a list in place and returns nothing. The display is
            // newest first only if the source is held oldest first, because no sort is applied.
            DataGrid_Data.ItemsSource = Enumerable.Reverse(dataSource).ToList();
        }

        private void DataManager_DataSourceChanged(object sender, CSEventArgs e)
        {
            ShowData();
        }

        /// <summary>
        /// 显示操作失败的说明
        /// </summary>
        private void ShowResult(ObjectResult result)
        {
            // A Result of 1 counts as success. Any other value shows Remarks as an error.
            if (result.Result != 1)
            {
                CSMessageBox.Show(result.Remarks, "错误提示", this, CSMesType.Error);
            }
        }

        #endregion

        #region 界面事件

        private void Button_New_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal. The list updates through DataSourceChanged, not after
            // ShowDialog returns.
            new DataEditWindow() { Owner = this }.ShowDialog();
        }

        private void Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            var data = DataGrid_Data.SelectedItem as LotteryData;
            if (data == null)
            {
                CSMessageBox.Show("请先选择要修改的开奖数据。", "信息提示", this, CSMesType.Information);
                return;
            }
            new DataEditWindow(data) { Owner = this }.ShowDialog();
        }

        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            // All selected rows are collected, so one confirmation covers a multi-row delete.
            List<int> terms = DataGrid_Data.SelectedItems.Cast<LotteryData>().Select(x => x.Term).ToList();
            if (terms.Count == 0)
            {
                CSMessageBox.Show("请先选择要删除的开奖数据。", "信息提示", this, CSMesType.Information);
                return;
            }
            if (CSMessageBox.Show("确定删除选中的 " + terms.Count + " 期开奖数据吗？", "删除确认", this, CSMesType.Question, CSMesButtons.YesNo) == CSMesResult.Yes)
            {
                // The grid is not refreshed here; the data manager's change event does it.
                ShowResult(CoreApp.CurApp.CurClient.DataManager.DeleteData(terms));
            }
        }

        /// <summary>
        /// 按选定的格式复制开奖数据
        /// </summary>
        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            var format = new DataFormatWindow() { Owner = this };
            // ShowDialog returns bool?, so cancelling or closing (false or null) copies nothing.
            if (format.ShowDialog() == true)
            {
                // The separators and time option chosen in the dialog go straight to ExportData.
                Clipboard.SetText(CoreApp.CurApp.CurClient.DataManager.ExportData(format.Split1, format.Split2, format.ContainTime));
                MessagePromptBox.Show("复制成功");
            }
        }

        /// <summary>
        /// 导入“期号[Tab]号码[Tab]时间”格式的文本文件，号码以逗号、竖线或空格分隔（导出的格式）
        /// </summary>
        private void Button_Import_Click(object sender, RoutedEventArgs e)
        {
            var ofd = new Microsoft.Win32.OpenFileDialog() { Filter = "文本文档(*.txt)|*.txt" };
            if (ofd.ShowDialog(this) != true)
            {
                return;
            }
            try
            {
                // A tab separates fields and comma, bar or space separates numbers. Any exception
                // from reading or parsing is shown below, and the stored data is left as the data
                // manager holds it.
                CoreApp.CurApp.CurClient.DataManager.ImportData(File.ReadAllText(ofd.FileName), new string[] { "\t" }, new string[] { ",", "|", " " }, true);
            }
            catch (Exception ex)
            {
                CSMessageBox.Show("导入开奖数据失败：" + ex.Message, "错误提示", this, CSMesType.Error);
            }
        }

        private void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            // The suggested file name comes from CoreApp.Current's lottery info, not from CurApp.
            var sfd = new Microsoft.Win32.SaveFileDialog() { FileName = CoreApp.Current.CurrentLotteryInfo.Name + "_开奖数据", Filter = "文本文档(*.txt)|*.txt" };
            if (sfd.ShowDialog(this) == true)
            {
                // ExportData is called with no arguments, so its default format is used.
                // WriteAllText overwrites an existing file, and IO exceptions are not caught here.
                File.WriteAllText(sfd.FileName, CoreApp.CurApp.CurClient.DataManager.ExportData());
            }
        }

        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            CoreApp.CurApp.CurClient.DataManager.SaveData();
            // The prompt appears once SaveData returns, without reading any result from it.
            MessagePromptBox.Show("保存成功");
        }

        #endregion
    }
}
