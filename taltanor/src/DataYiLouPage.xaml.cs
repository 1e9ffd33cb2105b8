/*
 * Builds a table of misses for every number at every position, across all stored draws taken
 * newest first. Each position gets two rows: the current miss and the largest miss of each number
 * in its range. The columns span from the smallest MinValue to the largest MaxValue over all
 * positions, so a position with a narrower range leaves some cells empty. The table is rebuilt on
 * construction and on data-source changes, or deferred while IsFrozen is set.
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
    /// 遗漏分析：每个位置各号码的当前遗漏与最大遗漏
    /// </summary>
    public partial class DataYiLouPage : UserControl, IPage
    {
        private bool _needUpdate = false;

        public DataYiLouPage()
        {
            InitializeComponent();
            Reload();
        }

        private void LoadView()
        {
            // Newest first, so the first entry of each miss list is read as the current miss.
            List<LotteryData> data = CoreApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(x => x.Term).ToList();
            List<LotteryNumberInfo> numberInfos = CoreApp.Current.CurrentLotteryInfo.NumberInfos;
            tbk_Title.Text = data.Count > 0 ? "统计从 " + data[0].Term + " 期到 " + data[data.Count - 1].Term + " 期的遗漏" : "没有开奖数据";
            DataTable table = new DataTable();
            table.Columns.Add("位置");
            table.Columns.Add("遗漏");
            // Enumerable.Min and Max throw on an empty sequence, so NumberInfos must hold at least
            // one position.
            int min = numberInfos.Min(x => x.MinValue);
            int max = numberInfos.Max(x => x.MaxValue);
            for (int n = min; n <= max; n++)
            {
                // Column names are zero-padded to NumberStringLen, e.g. length 2 gives "01".
                // Number n lands in column n - min + 2, after the two label columns.
                table.Columns.Add(n.ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
            }
            for (int i = 0; i < numberInfos.Count; i++)
            {
                // Each draw must have a Data entry for position i. The candidates are MinValue
                // through MaxValue, e.g. 1..11 gives 11 numbers.
                Dictionary<int, List<int>> yilou = LotteryAnalysis.GetYiLouData(data.Select(x => x.Data[i].Value), Enumerable.Range(numberInfos[i].MinValue, numberInfos[i].MaxValue - numberInfos[i].MinValue + 1));
                DataRow current = table.NewRow();
                DataRow greatest = table.NewRow();
                current["位置"] = numberInfos[i].Name;
                current["遗漏"] = "当前遗漏";
                // The second row leaves 位置 empty, so each position name appears once.
                greatest["遗漏"] = "最大遗漏";
                foreach (var item in yilou)
                {
                    // Value[0] is the current miss, and Max over the whole list is the largest
                    // miss, including the current one.
                    current[item.Key - min + 2] = item.Value[0];
                    greatest[item.Key - min + 2] = item.Value.Max();
                }
                table.Rows.Add(current);
                table.Rows.Add(greatest);
            }
            DataGrid_YiLou.ItemsSource = table.DefaultView;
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
