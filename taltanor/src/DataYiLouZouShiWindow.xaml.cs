/*
 * Shows a chart and summary numbers of miss lengths for one or more keys chosen from a list.
 * LoadConfig supplies the data: for each key, a list of counts, where each count is the number of
 * draws without a hit before the next hit. LoadView turns the selected keys' lists into a sequence
 * of miss lengths, trimmed to DataDuring draws. It plots that sequence on the series and writes
 * its average, maximum and minimum. The display properties are read lazily from the user's saved
 * settings and saved back when changed. Each is bound two-way to a control, and each setter
 * refreshes the part of the chart it affects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using taltanor.myThemes;
using myDataTypeDefi;
using System.ComponentModel;
using System.Text;
using taltanor.CP.core;
using System.Windows.Threading;
using Visifire.Charts;
using LotteryCoreApp = taltanor.CP.app.CoreApp<taltanor.CP.core.LotteryApp, taltanor.CP.core.LotteryClient, taltanor.CP.core.CoreAppExtendProperties>;

namespace taltanor
{
    public partial class DataYiLouZouShiWindow : CSWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Settings node under which every property of this window is saved.
        /// </summary>
        private const string SETTING_NODE_NAME = "DataYiLouZouShiWindow";

        /// <summary>
        /// Key → miss counts, in the order LoadView walks them from draw 0. Set by LoadConfig, and
        /// read by LoadView only when an item is selected.
        /// </summary>
        private Dictionary<string, List<int>> _data;
        /// <summary>
        /// Term numbers; LoadView reads index 0 and index min(DataDuring, Count) − 1 for the range
        /// caption, so it must not be empty.
        /// </summary>
        private List<int> _terms;
        /// <summary>
        /// The only series on the chart. It is created in the constructor before any setter that
        /// touches it can run.
        /// </summary>
        private DataSeries _series;

        /// <summary>
        /// -1 means not yet read from settings; the getter loads it once, with 100 as the default.
        /// </summary>
        private int _dataDuring = -1;
        public int DataDuring
        {
            get
            {
                if (_dataDuring == -1)
                {
                    // The later draws are read only as far as this many draws from the start of
                    // each list.
                    _dataDuring = LotteryCoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("DataDuring", 100, SETTING_NODE_NAME);
                }
                return _dataDuring;
            }
            set
            {
                if (_dataDuring == value)
                    return;
                _dataDuring = value;
                // Persist first, then rebuild the data, then notify, so LoadView already sees the
                // new window length.
                LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("DataDuring", _dataDuring.ToString(), SETTING_NODE_NAME);
                LoadView();
                OnPropertyChanged("DataDuring");
            }
        }

        private int _orderType = -1;
        public int OrderType
        {
            get
            {
                if (_orderType == -1)
                {
                    // Read as a string so that a missing value falls back to 0 and does not fail
                    // conversion.
                    string tempStr = LotteryCoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("OrderType", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(tempStr))
                        _orderType = 0;
                    else
                        _orderType = Convert.ToInt32(tempStr);

                    // The index must fall within the combo items added in the constructor; a stale
                    // or bad stored value is reset to 0 and written back.
                    if (_orderType < 0 || _orderType >= cbx_OrderType.Items.Count)
                    {
                        _orderType = 0;
                        LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("OrderType", _orderType.ToString(), SETTING_NODE_NAME);
                    }
                }
                return _orderType;
            }
            set
            {
                if (_orderType == value)
                    return;
                _orderType = value;
                LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("OrderType", _orderType.ToString(), SETTING_NODE_NAME);
                // Changing between position order (0) and descending size order (1) needs a full
                // rebuild, because the sort happens inside LoadView.
                LoadView();
                OnPropertyChanged("OrderType");
            }
        }

        private bool? _show3DChart;
        public bool? Show3DChart
        {
            get
            {
                if (_show3DChart == null)
                {
                    string tempStr = LotteryCoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("Show3DChart", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(tempStr))
                        _show3DChart = false;
                    else
                        _show3DChart = Convert.ToBoolean(tempStr);

                    // The first read also pushes the stored value onto the chart, so the binding's
                    // initial fetch is what puts the saved 3D state into effect.
                    main_chart.View3D = _show3DChart.Value;
                }
                return _show3DChart;
            }
            set
            {
                if (_show3DChart == value)
                    return;
                _show3DChart = value;
                LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Show3DChart", _show3DChart.ToString(), SETTING_NODE_NAME);
                // Only the chart view changes, so the data is not reloaded.
                main_chart.View3D = value.Value;
                OnPropertyChanged("Show3DChart");
            }
        }

        private bool? _showChartMark;
        public bool? ShowChartMark
        {
            get
            {
                if (_showChartMark == null)
                {
                    string tempStr = LotteryCoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("ShowChartMark", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(tempStr))
                        _showChartMark = true;
                    else
                        _showChartMark = Convert.ToBoolean(tempStr);
                }
                return _showChartMark;
            }
            set
            {
                if (_showChartMark == value)
                    return;
                _showChartMark = value;
                LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ShowChartMark", _showChartMark.ToString(), SETTING_NODE_NAME);
                // Requires _series to exist; the constructor creates it before BindSettingConfig
                // can make the binding write through here.
                _series.LabelEnabled = value;
                OnPropertyChanged("ShowChartMark");
            }
        }

        private int _chartType = -1;
        public int ChartType
        {
            get
            {
                if (_chartType == -1)
                {
                    // 0 draws columns and 1 draws a line, as ApplyChartType maps them.
                    _chartType = LotteryCoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ChartType", 0, SETTING_NODE_NAME);
                }
                return _chartType;
            }
            set
            {
                if (_chartType == value)
                    return;
                _chartType = value;
                LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ChartType", _chartType.ToString(), SETTING_NODE_NAME);
                // Only the render style changes, so the data points are kept.
                ApplyChartType();
                OnPropertyChanged("ChartType");
            }
        }

        private int _theme = -1;
        public int Theme
        {
            get
            {
                if (_theme == -1)
                {
                    string tempStr = LotteryCoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("Theme", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(tempStr))
                        _theme = 0;
                    else
                        _theme = Convert.ToInt32(tempStr);

                    // The same range check as OrderType, against the three theme entries.
                    if (_theme < 0 || _theme >= cbx_themes.Items.Count)
                    {
                        _theme = 0;
                        LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Theme", _theme.ToString(), SETTING_NODE_NAME);
                    }
                }
                return _theme;
            }
            set
            {
                if (_theme == value)
                    return;
                _theme = value;
                LotteryCoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Theme", _theme.ToString(), SETTING_NODE_NAME);
                // ApplyChartTheme maps 0–2 to the chart's named themes.
                ApplyChartTheme();
                OnPropertyChanged("Theme");
            }
        }

        public DataYiLouZouShiWindow()
        {
            InitializeComponent();

            if (LotteryCoreApp.CurApp != null && LotteryCoreApp.CurApp.CurClient != null)
            {
                // Limits how many draws the user can request to what the data manager holds.
                input_During.MaxValue = LotteryCoreApp.CurApp.CurClient.DataManager.MaxDataCount;
            }

            // Line here is only the initial style; ApplyChartType below replaces it with the saved
            // choice.
            _series = new DataSeries()
            {
                RenderAs = RenderAs.Line,
            };
            main_chart.Series.Add(_series);

            Axis new_inAxis = new Axis()
            {
                TitleFontSize = 12,
                TitleFontColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0x00, 0x64, 0x00)),
                Title = "X - 遗漏序列",
            };

            Axis new_outAxis = new Axis()
            {
                TitleFontSize = 12,
                TitleFontColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0x00, 0x64, 0x00)),
                Title = "Y - 遗漏值",
            };

            main_chart.AxesX.Add(new_inAxis);
            main_chart.AxesY.Add(new_outAxis);

            // Items must be added before BindSettingConfig, because the OrderType and Theme
            // getters check stored indexes against Items.Count.
            cbx_OrderType.Items.Add("按遗漏先后排序");
            cbx_OrderType.Items.Add("按遗漏大小排序");

            cbx_ChartType.Items.Add(new KeyValuePair<string, string>("/taltanor;Component/Images/ColumnChart.png", "柱形图"));
            cbx_ChartType.Items.Add(new KeyValuePair<string, string>("/taltanor;Component/Images/ColumnChart.png", "线形图"));

            cbx_themes.Items.Add("主题1");
            cbx_themes.Items.Add("主题2");
            cbx_themes.Items.Add("主题3");

            // Order matters: the bindings read each property, which loads its saved value, and
            // then the Apply calls use those values.
            BindSettingConfig();
            ApplyChartType();
            ApplyChartTheme();
            // The binding on ShowChartMark only reads it, so the getter never sets the label flag;
            // it is copied across here.
            _series.LabelEnabled = ShowChartMark;
        }

        public void LoadConfig(string title, Dictionary<string, List<int>> data, List<int> terms)
        {
            // Detached so that setting SelectedIndex below does not start a LoadView of its own;
            // the view is built exactly once by the direct call, and the handler is then attached
            // again.
            NormListPresenter.SelectionChanged -= NormListPresenter_SelectionChanged;
            Title = title;
            _data = data;
            _terms = terms;
            // Only the first call fills the list; later calls keep the earlier keys and selection,
            // which must still exist in the new data.
            if (NormListPresenter.ItemsSource == null)
            {
                NormListPresenter.ItemsSource = _data.Keys.ToList();
                NormListPresenter.SelectedIndex = 0;
            }
            NormListPresenter_SelectionChanged(null, null);
            NormListPresenter.SelectionChanged += NormListPresenter_SelectionChanged;
        }

        private void NormListPresenter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Lists every selected key in the caption.
            if (NormListPresenter.SelectedItem != null)
                run_NormName.Text = "号码 " + NormListPresenter.SelectedItems.ToSplitString(" ");
            else
                run_NormName.Text = "";
            LoadView();
        }

        private void LoadView()
        {
            // Old points are always removed, so a cleared selection leaves an empty chart.
            _series.DataPoints.Clear();

            if (NormListPresenter.SelectedItem == null)
            {
                tbk_ResltData.Text = "";
                return;
            }

            List<int> result = new List<int>();

            // One key: its counts are copied as they are until DataDuring draws are covered.
            if (NormListPresenter.SelectedItems.Count == 1)
            {
                string selectedItem = NormListPresenter.SelectedItem.ToString();
                var itemList = _data[selectedItem];
                int totleLen = 0;
                foreach (var tempItem in itemList)
                {
                    // Each count covers that many missed draws plus the hit draw. E.g.
                    // DataDuring=10 with counts [3,4,5]: the running totals are 4, then 9, then 15
                    // > 10, so the result is [3,4,1]. The last value is the open miss of 10 − 9
                    // draws.
                    int tempLen = totleLen + tempItem + 1;
                    if (tempLen < DataDuring)
                    {
                        result.Add(tempItem);
                        totleLen = tempLen;
                    }
                    else if (tempLen == DataDuring)
                    {
                        result.Add(tempItem);
                        // The window ends exactly on a hit, so a trailing miss of 0 is recorded.
                        result.Add(0);
                        break;
                    }
                    else 
                    {
                        result.Add(DataDuring - totleLen);
                        totleLen = DataDuring;
                        break;
                    }
                }
            }
            else
            {
                // Several keys: each is expanded to one 0/1 flag per draw, and the flags are then
                // merged so that a hit by any key ends a miss run.
                List<List<int>> list = new List<List<int>>();
                foreach (string selectedItem in NormListPresenter.SelectedItems)
                {
                    var itemList = _data[selectedItem];
                    // The capacity is only a hint. If itemList ends before DataDuring draws are
                    // covered, currentData is shorter than DataDuring, and item[i] below is read
                    // only within its length.
                    List<int> currentData = new List<int>(DataDuring);
                    int totleLen = 0;
                    foreach (var tempItem in itemList)
                    {
                        int tempLen = totleLen + tempItem + 1;
                        if (tempLen < DataDuring)
                        {
                            // This count's missed draws become zeros and its hit becomes a 1.
                            for (int i = 0; i < tempItem; i++)
                                currentData.Add(0);
                            currentData.Add(1);
                            totleLen = tempLen;
                        }

                        else if (tempLen == DataDuring)
                        {
                            for (int i = 0; i < tempItem; i++)
                                currentData.Add(0);
                            currentData.Add(1);
                            break;
                        }
                        else
                        {
                            // Pads the open miss with zeros up to DataDuring, and adds no hit.
                            for (int i = 0; i < DataDuring - totleLen; i++)
                                currentData.Add(0);
                            totleLen = DataDuring;
                            break;
                        }
                    }
                    list.Add(currentData);
                }
                // Counts draws since the last hit by any selected key. E.g. DataDuring=6,
                // A=[0,1,0,0,0,1], B=[1,0,0,0,0,0] give hits at 0, 1 and 5, so the result is
                // [0,0,3].
                int len = 0;
                for (int i = 0; i < DataDuring; i++)
                {
                    bool hasOne = false;
                    foreach (var item in list)
                    {
                        // Lists can be shorter than DataDuring when a key's counts run out, so the
                        // index is bounds-checked.
                        if (i < item.Count && item[i] == 1)
                        {
                            hasOne = true;
                            break;
                        }
                    }
                    if (hasOne)
                    {
                        result.Add(len);
                        len = 0;
                    }
                    else
                        len++;
                }
                // A run still open at the end of the window is kept. A window that ends on a hit
                // adds nothing here, unlike the single-key branch's trailing 0.
                if (len != 0)
                    result.Add(len);
            }

            // Descending order turns the X labels below into ranks rather than positions in time.
            if (OrderType == 1)
                result = result.OrderByDescending(x => x).ToList();

            for (int i = 0; i <= result.Count - 1; i++)
            {
                DataPoint new_DataPoint = new DataPoint();
                new_DataPoint.YValue = result[i];
                // The X label is the index after any sort, not a term number.
                new_DataPoint.AxisXLabel = i.ToString();
                _series.DataPoints.Add(new_DataPoint);
            }

            StringBuilder statInfo = new StringBuilder();
            statInfo.Append("平均值：");
            // Average, Max and Min are taken over the same list that is plotted, after the sort.
            statInfo.Append(result.Average().ToString("F2"));
            statInfo.Append("   最大值：");
            statInfo.Append(result.Max());
            statInfo.Append("   最小值：");
            statInfo.Append(result.Min());
            // The caption range stops at the last term when DataDuring goes beyond the terms held.
            if (DataDuring > _terms.Count)
            {
                run_DataDuring.Text = "  统计从 " + _terms[0] + " 期到 " + _terms[_terms.Count - 1] + " 期的遗漏数据";
            }
            else
            {
                run_DataDuring.Text = "  统计从 " + _terms[0] + " 期到 " + _terms[DataDuring - 1] + " 期的遗漏数据";
            }
            tbk_ResltData.Text = statInfo.ToString();
        }

        private void BindSettingConfig()
        {
            // TwoWay: the control's first read calls each getter, which loads the saved value, and
            // user edits call the setters, which save them.
            Binding binder = new Binding("OrderType") { Source = this, Mode = BindingMode.TwoWay };
            cbx_OrderType.SetBinding(CSComboBox.SelectedIndexProperty, binder);

            binder = new Binding("DataDuring") { Source = this, Mode = BindingMode.TwoWay };
            input_During.SetBinding(NumberEditor.ValueProperty, binder);

            binder = new Binding("Show3DChart") { Source = this, Mode = BindingMode.TwoWay };
            ckb_view3d.SetBinding(CheckBox.IsCheckedProperty, binder);

            binder = new Binding("ShowChartMark") { Source = this, Mode = BindingMode.TwoWay };
            ckb_shownumber.SetBinding(CheckBox.IsCheckedProperty, binder);

            binder = new Binding("ChartType") { Source = this, Mode = BindingMode.TwoWay };
            cbx_ChartType.SetBinding(CSComboBox.SelectedIndexProperty, binder);

            binder = new Binding("Theme") { Source = this, Mode = BindingMode.TwoWay };
            cbx_themes.SetBinding(CSComboBox.SelectedIndexProperty, binder);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Read by the TwoWay bindings so the controls follow changes made in code.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        private void ApplyChartType()
        {
            // Values other than 0 and 1 leave the current render style as it is.
            switch (this.ChartType)
            {
                case 0:
                    _series.RenderAs = RenderAs.Column;
                    break;
                case 1:
                    _series.RenderAs = RenderAs.Line;
                    break;
            }
        }

        private void ApplyChartTheme()
        {
            // Out-of-range values fall to default and leave the chart theme unchanged.
            switch (this.Theme)
            {
                default:
                    break;
                case 0:
                    this.main_chart.Theme = @"Theme1";
                    break;
                case 1:
                    this.main_chart.Theme = @"Theme2";
                    break;
                case 2:
                    this.main_chart.Theme = @"Theme3";
                    break;
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // After a minimize, maximize or restore, the chart is collapsed and then shown again
            // in two queued steps. This makes it lay out again at the window's new size; the
            // second step runs only after the collapsed layout pass.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                main_chart.Visibility = Visibility.Collapsed;
                main_chart.UpdateLayout();

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    main_chart.Visibility = Visibility.Visible;
                    main_chart.UpdateLayout();
                }));
            }));
        }
    }
}
