/*
 * Window with a data grid whose row headers number the rows starting at 1 as each row loads.
 */
using System.Windows.Controls;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// BonusSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class BonusSettingsView : CSWindow
    {
        public BonusSettingsView()
        {
            InitializeComponent();
        }

        private void DataGrid_Main_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // 添加序号
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }
    }
}
