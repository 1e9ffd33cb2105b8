/*
 * Plots the selected norm's value for each of the latest N draws as a line, oldest to newest, and
 * lists the same values newest first in a grid. Setup, norm-list refresh and deferred updates work
 * as in the statistics page: flags are set by NotifyChangedGlobalInfo and applied unless IsFrozen.
 * ApplyChangedGlobalInfo refreshes the norm list before reloading. The default window is 30 draws.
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
    /// 指标走势：所选指标在最近N期的值
    /// </summary>
    public partial class DataTendencyPage : UserControl, IPage
    {
        private bool _needUpdate = false;
        private bool _needUpdateNormList = false;
        /// <summary>
        /// The one line series stays in the chart, and LoadView only clears and refills its points.
        /// </summary>
        private DataSeries _series = new DataSeries() { RenderAs = RenderAs.Line };

        public DataTendencyPage()
        {
            InitializeComponent();
            main_chart.Series.Add(_series);
            main_chart.AxesX.Add(new Axis() { Title = "期号" });
            main_chart.AxesY.Add(new Axis() { Title = "指标值" });
            foreach (int count in new[] { 30, 50, 100, 200 })
            {
                cbx_DataCount.Items.Add(count);
            }
            // The first view covers 30 draws.
            cbx_DataCount.SelectedIndex = 0;
            UpdateNormList();
        }

        /// <summary>
        /// 重新载入指标列表，保留原来选中的指标
        /// </summary>
        private void UpdateNormList()
        {
            // The previous norm is restored by matching its ToString text against Name, and only
            // when the two agree. Otherwise the first norm is picked.
            string selected = cbx_Norm.SelectedItem == null ? null : cbx_Norm.SelectedItem.ToString();
            cbx_Norm.Items.Clear();
            foreach (LotteryDataNorm norm in CoreApp.CurApp.CurClient.NormManager.GetDataNormList())
            {
                cbx_Norm.Items.Add(norm);
            }
            LotteryDataNorm old = cbx_Norm.Items.Cast<LotteryDataNorm>().FirstOrDefault(x => x.Name == selected);
            if (old != null)
                cbx_Norm.SelectedItem = old;
            else if (cbx_Norm.Items.Count > 0)
                cbx_Norm.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the newest N draws, reverses them to oldest first, computes one value per draw,
        /// and fills the chart and the grid from the same two lists.
        /// </summary>
        private void LoadView()
        {
            _series.DataPoints.Clear();
            LotteryDataNorm norm = cbx_Norm.SelectedItem as LotteryDataNorm;
            if (norm == null || cbx_DataCount.SelectedItem == null)
            {
                DataGrid_Values.ItemsSource = null;
                return;
            }
            // 图表从早到晚
            List<LotteryData> data = CoreApp.CurApp.CurClient.DataManager.DataSource.OrderByDescending(x => x.Term).Take((int)cbx_DataCount.SelectedItem).Reverse().ToList();
            // The loops below index values by the draw index, so they rely on one value per draw
            // in the same oldest-first order.
            List<float> values = LotteryAnalysis.GetNormValues(CoreApp.CurApp.CurClient.NormManager, norm, data);
            for (int i = 0; i < data.Count; i++)
            {
                // NaN is plotted as 0 so the line has no gap. The grid below still shows the text
                // of the raw value.
                _series.DataPoints.Add(new DataPoint() { YValue = float.IsNaN(values[i]) ? 0 : values[i], AxisXLabel = data[i].Term.ToString() });
            }
            // Indices run backwards so the grid is newest first, e.g. with 30 draws i goes 29, 28
            // … 0, while the chart stays oldest first.
            DataGrid_Values.ItemsSource = Enumerable.Range(0, data.Count).Reverse().Select(i => new { 期号 = data[i].Term, 值 = LotteryAnalysis.GetValueText(norm, values[i]) }).ToList();
        }

        private void Selection_Changed(object sender, SelectionChangedEventArgs e)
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
            if (changeType == GlobalInfoType.NormsCollectionChange)
                _needUpdateNormList = true;
            else if (changeType == GlobalInfoType.DataSourceChange)
                _needUpdate = true;
            // Flags set while frozen are kept for a later ApplyChangedGlobalInfo.
            if (!IsFrozen) ApplyChangedGlobalInfo();
        }

        public void ApplyChangedGlobalInfo()
        {
            // The norm list is rebuilt before the reload so LoadView sees the refreshed selection.
            if (_needUpdateNormList)
            {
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
