/*
 * Builds a hot/cold table from the newest N draws, with N picked in cbx_DataCount. The table has
 * one row per number position and one column per value, from the lowest minimum to the highest
 * maximum across all positions. Each cell holds how often that value occurred, and the last two
 * columns list the most and least frequent values. Picking a count rebuilds the table. A
 * data-source notification rebuilds it at once, or waits for ApplyChangedGlobalInfo while
 * IsFrozen.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using taltanor.CP.app;
using taltanor.CP.core;

namespace taltanor
{
    /// <summary>
    /// 冷热分析：最近N期每个位置各号码出现的次数，出现最多的为热号，最少的为冷号
    /// </summary>
    public partial class DataLenRePage : UserControl, IPage
    {
        /// <summary>
        /// Set when the draw data changes and cleared just before rebuilding, so a frozen page
        /// rebuilds once however many changes arrive.
        /// </summary>
        private bool _needUpdate = false;

        public DataLenRePage()
        {
            InitializeComponent();
            // Index 2, selected below, is 30; selecting it fires the selection handler, so the
            // first table covers the 30 newest terms.
            foreach (int count in new[] { 10, 20, 30, 50, 100 })
            {
                cbx_DataCount.Items.Add(count);
            }
            // 选中时计算
            cbx_DataCount.SelectedIndex = 2;
        }

        private void LoadView()
        {
            if (cbx_DataCount.SelectedItem == null)
                return;
            // Takes the newest terms by Term; if fewer draws exist than the chosen count, all of
            // them are used.
            List<LotteryData> data = CoreApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(x => x.Term).Take((int)cbx_DataCount.SelectedItem).ToList();
            List<LotteryNumberInfo> numberInfos = CoreApp.Current.CurrentLotteryInfo.NumberInfos;
            DataTable table = new DataTable();
            table.Columns.Add("位置");
            int min = numberInfos.Min(x => x.MinValue);
            int max = numberInfos.Max(x => x.MaxValue);
            for (int n = min; n <= max; n++)
            {
                // Column names are zero-padded to NumberStringLen digits, e.g. 5 becomes "05" when
                // the length is 2.
                table.Columns.Add(n.ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
            }
            table.Columns.Add("热号");
            table.Columns.Add("冷号");
            for (int i = 0; i < numberInfos.Count; i++)
            {
                SortedDictionary<float, int> counts = LotteryAnalysis.CountValues(data.Select(x => x.Data[i].Value), numberInfos[i].MinValue, numberInfos[i].MaxValue);
                DataRow row = table.NewRow();
                row["位置"] = numberInfos[i].Name;
                foreach (var item in counts)
                {
                    // Column 0 holds the position name, so value n lands in column n - min + 1;
                    // with min 1, value 1 goes to column 1.
                    row[(int)item.Key - min + 1] = item.Value;
                }
                // Every value tied for the highest count is listed, separated by spaces; the cold
                // column below does the same for the lowest count.
                row["热号"] = string.Join(" ", counts.Where(x => x.Value == counts.Values.Max()).Select(x => x.Key));
                row["冷号"] = string.Join(" ", counts.Where(x => x.Value == counts.Values.Min()).Select(x => x.Key));
                table.Rows.Add(row);
            }
            DataGrid_LenRe.ItemsSource = table.DefaultView;
        }

        private void cbx_DataCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadView();
        }

        #region IPage
        public bool IsFrozen { get; set; }

        public void Release()
        {
        }

        public void Reload()
        {
            LoadView();
        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            if (changeType != GlobalInfoType.DataSourceChange)
                return;
            _needUpdate = true;
            if (!IsFrozen) ApplyChangedGlobalInfo();
        }

        public void ApplyChangedGlobalInfo()
        {
            if (_needUpdate)
            {
                _needUpdate = false;
                Reload();
            }
        }
        #endregion
    }
}
