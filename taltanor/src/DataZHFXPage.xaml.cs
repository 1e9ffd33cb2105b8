/*
 * For every norm, shows its value in the latest draw, how many draws that value had been missing
 * before it came up, and its largest miss. Each norm's values are computed over all stored draws,
 * newest first. The whole table is rebuilt when either the data source or the norm collection
 * changes, unless IsFrozen defers it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using taltanor.CP.app;
using taltanor.CP.core;

namespace taltanor
{
    /// <summary>
    /// 综合分析：每个指标在最新一期的值，以及这个值在本期之前遗漏的期数和它的最大遗漏
    /// </summary>
    public partial class DataZHFXPage : UserControl, IPage
    {
        private bool _needUpdate = false;

        public DataZHFXPage()
        {
            InitializeComponent();
            Reload();
        }

        /// <summary>
        /// 按当前数据重新计算
        /// </summary>
        private void LoadView()
        {
            List<LotteryData> data = CoreApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(x => x.Term).ToList();
            // Returning early here keeps the values[0] reads below from running on an empty list.
            if (data.Count == 0)
            {
                tbk_Title.Text = "没有开奖数据";
                DataGrid_Norms.ItemsSource = null;
                return;
            }
            tbk_Title.Text = "第 " + data[0].Term + " 期 综合分析（共 " + data.Count + " 期数据）";
            CoreNormManager normManager = CoreApp.CurApp.CurClient.NormManager;
            // One row per norm, in the order GetDataNormList returns.
            DataGrid_Norms.ItemsSource = normManager.GetDataNormList().Select(norm =>
            {
                List<float> values = LotteryAnalysis.GetNormValues(normManager, norm, data);
                // 当前值的遗漏序列为[0, 上次出现前的遗漏, ...]
                List<int> yilou = LotteryAnalysis.GetYiLouData(values, new[] { (int)values[0] }).Values.First();
                // A fractional value such as 2.5 would be cast to 2 and count the wrong value, so
                // the miss columns stay blank unless the value is whole.
                bool integral = values[0] == (int)values[0];
                return new
                {
                    分组 = norm.Group,
                    指标 = norm.Name,
                    当前值 = LotteryAnalysis.GetValueText(norm, values[0]),
                    遗漏 = integral ? yilou[1].ToString() : "",
                    最大遗漏 = integral ? yilou.Max().ToString() : ""
                };
            }).ToList();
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
            // Both change types need a full rebuild: the rows follow the norm list, and the values
            // follow the data.
            if (changeType != GlobalInfoType.DataSourceChange && changeType != GlobalInfoType.NormsCollectionChange)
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
