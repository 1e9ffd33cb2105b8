/*
 * Shows how often each value of the selected norm occurs in the latest N draws, as a column chart
 * and as a grid with count and share. The constructor adds the one chart series and the axes,
 * fills the draw-count choices, selects 50 and then loads the norm list. Selection_Changed and
 * Reload both rebuild the view through LoadView. NotifyChangedGlobalInfo only sets flags and
 * applies them at once unless IsFrozen is set. While frozen, the flags wait until
 * ApplyChangedGlobalInfo runs, which refreshes the norm list before reloading the data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using taltanor.CP.app;
using taltanor.CP.core;
using Visifire.Charts;

namespace taltanor
{
    /// <summary>
    /// 指标统计：所选指标在最近N期中各个值出现的次数
    /// </summary>
    public partial class DataStatisticsPage : UserControl, IPage
    {
        /// <summary>
        /// Set by a data-source change and cleared when applied, so several changes while frozen
        /// collapse into one reload.
        /// </summary>
        private bool _needUpdate = false;
        /// <summary>
        /// Set by a norm-collection change. ApplyChangedGlobalInfo handles it before _needUpdate.
        /// </summary>
        private bool _needUpdateNormList = false;
        /// <summary>
        /// The same series object stays in the chart for the page's lifetime, and LoadView only
        /// clears and refills its points.
        /// </summary>
        private DataSeries _series = new DataSeries() { RenderAs = RenderAs.Column };

        public DataStatisticsPage()
        {
            InitializeComponent();
            main_chart.Series.Add(_series);
            main_chart.AxesX.Add(new Axis() { Title = "指标值" });
            main_chart.AxesY.Add(new Axis() { Title = "出现次数" });
            foreach (int count in new[] { 50, 100, 200, 500, 1000 })
            {
                cbx_DataCount.Items.Add(count);
            }
            cbx_DataCount.SelectedIndex = 0;
            UpdateNormList();
        }

        /// <summary>
        /// 重新载入指标列表，保留原来选中的指标
        /// </summary>
        private void UpdateNormList()
        {
            // The old selection is kept as its ToString text and matched back by Name below. It is
            // restored only while a norm's ToString equals its Name; otherwise the first norm is
            // selected.
            string selected = cbx_Norm.SelectedItem == null ? null : cbx_Norm.SelectedItem.ToString();
            cbx_Norm.Items.Clear();
            foreach (LotteryDataNorm norm in CoreApp.CurApp.CurClient.NormManager.GetDataNormList())
            {
                cbx_Norm.Items.Add(norm);
            }
            // If the old norm is gone, the first norm is selected. An empty list leaves no
            // selection, and LoadView then empties the grid.
            LotteryDataNorm old = cbx_Norm.Items.Cast<LotteryDataNorm>().FirstOrDefault(x => x.Name == selected);
            if (old != null)
                cbx_Norm.SelectedItem = old;
            else if (cbx_Norm.Items.Count > 0)
                cbx_Norm.SelectedIndex = 0;
        }

        /// <summary>
        /// Takes the newest N draws, counts the norm's values between MinValue and MaxValue, and
        /// adds one column per key in ascending order, because SortedDictionary enumerates by key.
        /// </summary>
        private void LoadView()
        {
            _series.DataPoints.Clear();
            LotteryDataNorm norm = cbx_Norm.SelectedItem as LotteryDataNorm;
            // The chart points are already cleared above, so returning here leaves both the chart
            // and the grid empty.
            if (norm == null || cbx_DataCount.SelectedItem == null)
            {
                DataGrid_Values.ItemsSource = null;
                return;
            }
            // Take returns fewer items when fewer draws exist. For example, choosing 100 with 40
            // stored draws gives 40, and the ratios below divide by 40.
            List<LotteryData> data = CoreApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(x => x.Term).Take((int)cbx_DataCount.SelectedItem).ToList();
            SortedDictionary<float, int> counts = LotteryAnalysis.CountValues(LotteryAnalysis.GetNormValues(CoreApp.CurApp.CurClient.NormManager, norm, data), norm.MinValue, norm.MaxValue);
            foreach (var item in counts)
            {
                _series.DataPoints.Add(new DataPoint() { YValue = item.Value, AxisXLabel = LotteryAnalysis.GetValueText(norm, item.Key) });
            }
            // Share is count divided by the actual draw count, e.g. 12 of 50 is 0.24, shown with
            // one decimal as a percentage. With no draws the text is empty instead of a NaN ratio.
            DataGrid_Values.ItemsSource = counts.Select(x => new { 值 = LotteryAnalysis.GetValueText(norm, x.Key), 次数 = x.Value, 比例 = data.Count == 0 ? "" : ((double)x.Value / data.Count).ToString("P1") }).ToList();
        }

        private void Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            LoadView();
        }

        #region IPage
        public bool IsFrozen { get; set; }

        /// <summary>
        /// The page subscribes to nothing itself, so there is nothing to undo.
        /// </summary>
        public void Release()
        {
        }

        public void Reload()
        {
            LoadView();
        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            if (changeType == GlobalInfoType.NormsCollectionChange)
                _needUpdateNormList = true;
            else if (changeType == GlobalInfoType.DataSourceChange)
                _needUpdate = true;
            // While frozen, the flags stay set so a later ApplyChangedGlobalInfo can catch up.
            if (!IsFrozen) ApplyChangedGlobalInfo();
        }

        public void ApplyChangedGlobalInfo()
        {
            // The norm list is refreshed first, so the reload below reads the refreshed selection.
            if (_needUpdateNormList)
            {
                // Each flag is cleared before its work runs, so a change reported during that work
                // sets it again rather than being lost.
                _needUpdateNormList = false;
                UpdateNormList();
            }
            if (_needUpdate)
            {
                _needUpdate = false;
                Reload();
            }
        }
        #endregion
    }
}
