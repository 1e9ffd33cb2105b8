/*
 * For the selected data norm, counts how many results in the norm's output come before each
 * occurrence of every possible value, and shows the first such count per value as a Visifire chart
 * plus a text summary. UpdateSourceData trims the draw results by BackDataCount and orders them
 * newest term first. LoadData evaluates the norm's expression over those results and builds
 * per-value gap lists in _showData. UpdateDataView then turns each value's leading gap into chart
 * points and text. Display options are two-way bound properties that load lazily from, and save
 * to, one user-settings node; global change notices are held back while IsFrozen is set and
 * replayed by ApplyChangedGlobalInfo.
 */
using taltanor.DataEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;

using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.CP.web;

using taltanor.myThemes;
using System.Runtime.CompilerServices;
using Visifire.Charts;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace taltanor
{
    public partial class DataNormYiLouPage : UserControl, INotifyPropertyChanged, IPage
    {
        /// <summary>
        /// Node name under which every setting of this page is read and written in
        /// UserLotterySettings.
        /// </summary>
        private const string SETTING_NODE_NAME = "DataNormYiLouPage";

        /// <summary>
        /// Set by the first Loaded event. Until then NotifyChangedGlobalInfo drops every notice,
        /// and the chart series and norm tree do not exist yet.
        /// </summary>
        private bool _isLoaded = false;

        #region 需要更新的数据

        /// <summary>
        /// Pending flags, set while IsFrozen is true. ApplyChangedGlobalInfo checks them and
        /// replays the matching handler.
        /// </summary>
        private bool _needUpdateData = false;
        private bool _needUpdateShowNormList = false;
        /// <summary>
        /// Coalescing flag for UpdateDataViewAsync. Every call sets it; only the first queued
        /// dispatcher action that finds it true clears it and redraws.
        /// </summary>
        private bool _needUpdateView = false;

        #endregion

        private NumberFunctionHelper _functionHelper;
        /// <summary>
        /// Filled by UpdateShowNormList. CurrentNorm's getter and setter both read it, so it must
        /// be set before CurrentNorm is first used.
        /// </summary>
        private List<LotteryDataNorm> _normList;
        /// <summary>
        /// One default collection view per norm group name, used as the ItemsSource of that group's
        /// tree node.
        /// </summary>
        private Dictionary<string, ICollectionView> _groupNormView;

        private DataVariable[] _variables;
        /// <summary>
        /// Per-result data of the kept draw results, newest term first. Index i here and in
        /// _dataTerm describe the same result.
        /// </summary>
        private List<DataVector[]> _sourceData;
        private List<int> _dataTerm;

        private List<float> _normData;
        /// <summary>
        /// Keyed by each integer from the norm's MinValue to MaxValue. Each list holds gap counts
        /// built by LoadData; element 0 is the count before the value's first match.
        /// </summary>
        private Dictionary<int, List<int>> _showData;

        /// <summary>
        /// The only chart series, created by InitChartComponent. The ShowChartMark setter,
        /// ApplyChartType and UpdateDataView all need that method to have run first.
        /// </summary>
        private DataSeries _series1;
        private Window _parentWindow;
        /// <summary>
        /// Non-null only while the matching dialog is open. The Closed handlers reset these fields,
        /// so updates are no longer pushed to a closed dialog.
        /// </summary>
        private DataYiLouZouShiWindow _yilouZouShiWindow;
        private DataYiLouTongJiWindow _yilouTongJiWindow;

        #region 当前选择的遗漏方法

        private LotteryDataNorm _currentNorm = null;
        public LotteryDataNorm CurrentNorm
        {
            get
            {
                // Lazily resolves the selection in this order: the name saved in settings, else
                // the first norm in the list, else null when the list is empty.
                if (_currentNorm == null)
                {
                    // 读取配置文件选择项
                    string _currentnormName = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("CurrentNorm", SETTING_NODE_NAME);
                    _currentNorm = _normList.FirstOrDefault(x => x.Name == _currentnormName);
                    if (_currentNorm == null && _normList.Count > 0)
                    {
                        _currentNorm = _normList[0];
                    }

                    if (_currentNorm != null)
                    {
                        TextBlock_NormName.Text = _currentNorm.Name;
                    }
                }
                return _currentNorm;
            }
            set
            {
                // 还没加载全数据
                if (CoreApp.CurApp.CurClient.ServiceState < Phase.S0_Loading && _normList.Count > 0 && value.Group != _normList[0].Group)
                {
                    // 下次再激活选中项
                    this.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        OnPropertyChanged("CurrentNorm");
                    }));
                    return;
                }
                // Only a real change persists the name, moves the tree selection and recomputes
                // the gaps through LoadData, before notifying.
                if (_currentNorm != value)
                {
                    _currentNorm = value;
                    TextBlock_NormName.Text = _currentNorm.Name;

                    taltanor.myThemes.TreeViewHelper.SelectItem(NormListPresenter, _currentNorm);

                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CurrentNorm", value == null ? "" : value.Name, SETTING_NODE_NAME);
                    LoadData();
                    OnPropertyChanged("CurrentNorm");
                }
            }
        }

        #endregion

        #region 功能选择属性集

        private int _orderType = -1;
        public int OrderType
        {
            get
            {
                // -1 marks "not read yet". The range check uses the combo box's item count, so the
                // constructor must add the items before anything reads this property. An
                // out-of-range saved value becomes 0 and is written back.
                if (_orderType == -1)
                {
                    string _orderTypeConfig = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("OrderType", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(_orderTypeConfig)) _orderType = 0;
                    else _orderType = Convert.ToInt32(_orderTypeConfig);
                    if (_orderType < 0 || _orderType >= cbx_OrderType.Items.Count)
                    {
                        _orderType = 0;
                        CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("OrderType", _orderType.ToString(), SETTING_NODE_NAME);
                    }
                }
                return _orderType;
            }
            set
            {
                if (_orderType != value)
                {
                    _orderType = value;
                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("OrderType", _orderType.ToString(), SETTING_NODE_NAME);
                    // 0 sorts by leading gap descending and any other value by number ascending
                    // (see UpdateDataView). Only the view is redrawn; the gaps are not recomputed.
                    UpdateDataViewAsync(true);
                    OnPropertyChanged("OrderType");
                }
            }
        }

        private bool? _show3DChart = null;
        public bool? Show3DChart
        {
            get
            {
                // The first read also pushes the value into main_chart.View3D. An empty setting
                // means true.
                if (_show3DChart == null)
                {
                    string _show3DChartConfig = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("Show3DChart", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(_show3DChartConfig)) _show3DChart = true;
                    else _show3DChart = Convert.ToBoolean(_show3DChartConfig);
                    main_chart.View3D = (bool)_show3DChart;
                }
                return _show3DChart;
            }
            set
            {
                if (_show3DChart != value)
                {
                    _show3DChart = value;
                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Show3DChart", _show3DChart.ToString(), SETTING_NODE_NAME);
                    main_chart.View3D = (bool)value;
                    OnPropertyChanged("Show3DChart");
                }
            }
        }

        private bool? _showChartMark = null;
        public bool? ShowChartMark
        {
            get
            {
                if (_showChartMark == null)
                {
                    string _showChartMarkConfig = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("ShowChartMark", SETTING_NODE_NAME);
                    // An empty setting means labels are on. The setter writes the series'
                    // LabelEnabled, which needs _series1 to exist.
                    if (string.IsNullOrWhiteSpace(_showChartMarkConfig)) _showChartMark = true;
                    else _showChartMark = Convert.ToBoolean(_showChartMarkConfig);
                }
                return _showChartMark;
            }
            set
            {
                if (_showChartMark != value)
                {
                    _showChartMark = value;
                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ShowChartMark", _showChartMark.ToString(), SETTING_NODE_NAME);
                    _series1.LabelEnabled = value;
                    OnPropertyChanged("ShowChartMark");
                }
            }
        }

        private int _chartType = -1;
        public int ChartType
        {
            get
            {
                if (_chartType == -1)
                {
                    // Unlike OrderType and Theme, the saved value is not range-checked.
                    // ApplyChartType leaves the render mode unchanged for values other than 0 and
                    // 1.
                    _chartType = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("ChartType", 0, SETTING_NODE_NAME);
                }
                return _chartType;
            }
            set
            {
                if (_chartType != value)
                {
                    _chartType = value;
                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ChartType", _chartType.ToString(), SETTING_NODE_NAME);
                    ApplyChartType();
                    OnPropertyChanged("ChartType");
                }
            }
        }

        private int _theme = -1;
        public int Theme
        {
            get
            {
                if (_theme == -1)
                {
                    string _themeconfig = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("Theme", SETTING_NODE_NAME);
                    if (string.IsNullOrWhiteSpace(_themeconfig)) _theme = 0;
                    else _theme = Convert.ToInt32(_themeconfig);
                    // Same validation as OrderType, checked against the three theme entries added
                    // in the constructor.
                    if (_theme < 0 || _theme >= cbx_themes.Items.Count)
                    {
                        _theme = 0;
                        CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Theme", _theme.ToString(), SETTING_NODE_NAME);
                    }
                }
                return _theme;
            }
            set
            {
                if (_theme != value)
                {
                    _theme = value;
                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Theme", _theme.ToString(), SETTING_NODE_NAME);
                    ApplyChartTheme();
                    OnPropertyChanged("Theme");
                }

            }
        }

        private int _backDataCount = -1;
        public int BackDataCount
        {
            get
            {
                if (_backDataCount == -1)
                {
                    // Number of trailing DataSource entries left out of the calculation; 0 when
                    // nothing is saved.
                    _backDataCount = CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("BackDataCount", 0, SETTING_NODE_NAME);
                }
                return _backDataCount;
            }
            set
            {
                if (_backDataCount != value)
                {
                    _backDataCount = value;
                    CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("BackDataCount", _backDataCount.ToString(), SETTING_NODE_NAME);
                    // Changing the count re-trims the source data and recomputes the gaps before
                    // notifying.
                    UpdateSourceData();
                    LoadData();
                    OnPropertyChanged("BackDataCount");
                }
            }
        }

        /// <summary>
        /// While true, DataSourceChange and NormsCollectionChange notices are only recorded in the
        /// pending flags.
        /// </summary>
        public bool IsFrozen { get; set; }

        #endregion

        public DataNormYiLouPage()
        {
            InitializeComponent();

            // Both panels are shown only when ServiceState lies outside the range S0_Loading to
            // S2_Result.
            ChartDataPanel.Visibility = (CoreApp.CurApp.CurClient.ServiceState > Phase.S2_Result || CoreApp.CurApp.CurClient.ServiceState < Phase.S0_Loading) ? Visibility.Visible : Visibility.Collapsed;
            DelayPanel.Visibility = (CoreApp.CurApp.CurClient.ServiceState > Phase.S2_Result || CoreApp.CurApp.CurClient.ServiceState < Phase.S0_Loading) ? Visibility.Visible : Visibility.Collapsed;

            // 默认数据信息
            _variables = CoreApp.CurApp.CurClient.NormManager.NewBasicNormVariables();
            // Reads BackDataCount from settings, so the source data is trimmed from the first load
            // on.
            UpdateSourceData();

            // The items must be added before LoadConfig. The bindings it creates read OrderType
            // and Theme, whose getters check saved values against these item counts.
            cbx_OrderType.Items.Add("按遗漏大小排序");
            cbx_OrderType.Items.Add("按号码大小排序");

            cbx_ChartType.Items.Add(new KeyValuePair<string, string>(@"/taltanor;Component/Images/ColumnChart.png", "柱形图"));
            cbx_ChartType.Items.Add(new KeyValuePair<string, string>(@"/taltanor;Component/Images/PieChart.png", "饼形图"));

            cbx_themes.Items.Add("主题1");
            cbx_themes.Items.Add("主题2");
            cbx_themes.Items.Add("主题3");

            LoadConfig();

            ShowLatestLotteryNumber();

            // Applies the saved theme now. The chart type is applied later, when
            // InitChartComponent builds the series.
            ApplyChartTheme();

            // Chart creation and norm loading wait for Page_Loaded.
            this.Loaded += Page_Loaded;
            this.Unloaded += Page_Unloaded;
        }

        /// <summary>
        /// 更新显示
        /// </summary>
        public void Reload()
        {
            ShowLatestLotteryNumber();
        }

        private void UpdateYilouZouShi()
        {
            if (_yilouZouShiWindow != null)
            {
                Dictionary<string, List<int>> _data = new Dictionary<string, List<int>>(_showData.Count);
                // Label width is the digit count of the integer part of MaxValue. For example,
                // MaxValue 33 gives format D2, so key 7 becomes "07". Keys without a Map entry
                // fall back to this padded form.
                int _numberStringLen = ((int)CurrentNorm.MaxValue).ToString().Length;
                if (CurrentNorm.Map == null)
                {
                    foreach (var analysisData in _showData)
                    {
                        _data.Add(analysisData.Key.ToString("D" + _numberStringLen.ToString()), analysisData.Value);
                    }
                }
                else
                {
                    foreach (var analysisData in _showData)
                    {
                        string analysisData_map;
                        if (CurrentNorm.Map.TryGetValue(analysisData.Key, out analysisData_map))
                        {
                            _data.Add(analysisData_map, analysisData.Value);
                        }
                        else
                        {
                            _data.Add(analysisData.Key.ToString("D" + _numberStringLen.ToString()), analysisData.Value);
                        }
                    }
                }
                // The trend window receives the display labels. The statistics window below
                // receives the int keys and the norm's Map.
                _yilouZouShiWindow.LoadConfig(CurrentNorm.Name + " 走势分析", _data, _dataTerm);
            }
        }

        private void UpdateYilouTongJi()
        {
            if (_yilouTongJiWindow != null)
            {
                _yilouTongJiWindow.LoadConfig(CurrentNorm.Name + " 统计分析", _showData, _dataTerm, CurrentNorm.Map);
            }
        }

        private void UpdateSourceData()
        {
            List<LotteryData> _lotData = CoreApp.CurApp.CurClient.DataManager.DataSource;
            // Take keeps the first Count - BackDataCount entries, dropping the last BackDataCount.
            // For example, 100 entries with BackDataCount 10 keep entries 0 to 89; with 10 or
            // fewer entries nothing is kept.
            if (_lotData.Count > BackDataCount)
            {
                _lotData = _lotData.Take(_lotData.Count - BackDataCount).ToList();
            }
            else
            {
                _lotData = new List<LotteryData>();
            }
            // Both lists are sorted the same way so they stay parallel. The text below then names
            // _dataTerm[0], the highest kept term.
            _sourceData = _lotData.OrderByDescending(y => y.Term).Select(x => x.Data).ToList();
            _dataTerm = _lotData.OrderByDescending(y => y.Term).Select(x => x.Term).ToList();
            if (_dataTerm.Count > 0)
            {
                tbk_TongjiData.Text = "统计数据：从 " + _dataTerm[0].ToString() + " 期开始计算遗漏";
            }
            else
            {
                tbk_TongjiData.Text = "统计数据";
            }
        }

        private void ShowLatestLotteryNumber()
        {
            var latestLotteryData = CoreApp.CurApp.CurClient.DataManager.DataSource;
            if (latestLotteryData.Count == 0)
            {
                return;
            }
            var data = latestLotteryData[latestLotteryData.Count - 1];
        }

        private void LoadConfig()
        {
            // Each binding uses this page as its source in TwoWay mode. The initial read runs the
            // lazy getters, and later control changes run the setters, which persist and redraw.
            Binding binding = new Binding("OrderType");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            cbx_OrderType.SetBinding(Selector.SelectedIndexProperty, binding);

            binding = new Binding("BackDataCount");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            input_BackCount.SetBinding(NumberEditor.ValueProperty, binding);

            // 是否 3D

            binding = new Binding("Show3DChart");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            ckb_view3d.SetBinding(ToggleButton.IsCheckedProperty, binding);

            // 是否显示数值

            binding = new Binding("ShowChartMark");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            ckb_shownumber.SetBinding(ToggleButton.IsCheckedProperty, binding);

            // 图表形式

            binding = new Binding("ChartType");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            cbx_ChartType.SetBinding(Selector.SelectedIndexProperty, binding);

            // 图表主题

            binding = new Binding("Theme");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            cbx_themes.SetBinding(Selector.SelectedIndexProperty, binding);
        }

        private void LoadNormConfig()
        {
            UpdateShowNormList();
            LoadData();
        }

        /// <summary>
        /// 更新投注列表
        /// </summary>
        private void UpdateShowNormList()
        {
            // Rebuilds the tree from scratch: one header node per distinct Group, in the order the
            // groups first appear in the list. Each node lists that group's norms through a
            // default collection view.
            _normList = CoreApp.CurApp.CurClient.NormManager.GetDataNormList();
            _groupNormView = new Dictionary<string, ICollectionView>();
            NormListPresenter.Items.Clear();

            List<LotteryDataNorm> _normList2 = _normList;
            foreach (var gp in _normList2.GroupBy(x => x.Group))
            {
                CSTreeViewItem item = new CSTreeViewItem();
                item.Header = gp.Key;
                _groupNormView.Add(gp.Key, CollectionViewSource.GetDefaultView(gp.ToList()));
                item.BindGlobalResource(TreeViewItem.ItemTemplateProperty, "NormTemplate");
                item.ItemsSource = _groupNormView[gp.Key];
                this.NormListPresenter.Items.Add(item);
            }

            // Reading CurrentNorm here resolves the saved selection on first use, now that
            // _normList is set. If the stored norm is not in the new list, the first norm is
            // selected instead.
            if (!_normList.Contains(CurrentNorm) && _normList.Count > 0)
            {
                NormListPresenter.SelectItem(_normList[0]);
            }
            else
            {
                NormListPresenter.SelectItem(CurrentNorm);
            }
        }

        private void InitChartComponent()
        {
            #region 清除图表数据

            // Removes every series, axis and trend line, so repeated calls start from an empty
            // chart.
            main_chart.Series.Clear();
            main_chart.AxesX.Clear();
            main_chart.AxesY.Clear();
            main_chart.TrendLines.Clear();

            #endregion

            #region 设置主图

            Visifire.Charts.Axis _axisX = new Visifire.Charts.Axis();
            _axisX.TitleFontSize = 12;
            _axisX.TitleFontColor = new SolidColorBrush(Color.FromArgb(255, 0, 100, 0));
            _axisX.Title = "号码";
            Visifire.Charts.Axis _axisY = new Visifire.Charts.Axis();
            _axisY.TitleFontSize = 12;
            _axisY.TitleFontColor = new SolidColorBrush(Color.FromArgb(255, 0, 100, 0));
            _axisY.Title = "遗漏值";

            main_chart.AxesX.Add(_axisX);
            main_chart.AxesY.Add(_axisY);

            //开始配置 图表组件
            _series1 = new Visifire.Charts.DataSeries();
            _series1.LabelEnabled = ShowChartMark;
            // Here ChartType 0 draws columns and any other value a pie, whereas ApplyChartType
            // ignores values other than 0 and 1.
            _series1.RenderAs = ChartType == 0 ? RenderAs.Column : RenderAs.Pie;

            main_chart.Series.Add(_series1);

            #endregion
        }




        private void LoadData()
        {
            // NumberFunctionHelper evaluates the norm's expression over _variables and _sourceData
            // into a float list. With no norm selected, both _normData and _showData end up null.
            if (CurrentNorm != null)
            {
                _functionHelper = new NumberFunctionHelper(CoreApp.CurApp.CurClient.NormManager.GetActualExpression(CurrentNorm), _variables, this._sourceData, null);
                _normData = _functionHelper.GetData();
            }
            else
            {
                _normData = null;
            }

            if (_normData == null)
            {
                _showData = null;
            }
            else
            {
                // Min and Max are truncated to int to form the keys, and each key's list starts as
                // [0].
                int minValue = (int)CurrentNorm.MinValue;
                int maxValue = (int)CurrentNorm.MaxValue;
                _showData = new Dictionary<int, List<int>>(maxValue - minValue + 1);
                for (int i = minValue; i <= maxValue; i++)
                {
                    _showData.Add(i, new List<int> { 0 });
                }
                // Each output value opens a new gap (appends 0) for the key it equals and adds one
                // to the open gap of every other key. For example, keys 0..2 with output 1,0,1,2
                // give key 0 [1,2], key 1 [0,1,1] and key 2 [3,0], so the leading gaps are 1, 0
                // and 3.
                foreach (var item in _normData)
                {
                    foreach (var subgp in _showData)
                    {
                        // This compares a float with an int key, so a non-integer or out-of-range
                        // value matches no key and only lengthens every gap.
                        if (item == subgp.Key)
                            subgp.Value.Add(0);
                        else
                            subgp.Value[subgp.Value.Count - 1]++;
                    }
                }
            }
            ShowDataView();
            // With nothing to show, the chart panel is hidden and the toolbar disabled.
            chartPanel.Visibility = _showData == null ? Visibility.Collapsed : Visibility.Visible;
            ContentControl_ToolBar.IsEnabled = _showData != null;
        }

        private void ShowDataView()
        {
            UpdateDataViewAsync(true);
        }

        private void UpdateDataView()
        {
            // Points are cleared first, so with null _showData the chart ends up empty while the
            // text box keeps its previous text.
            _series1.DataPoints.Clear();
            if (_showData != null)
            {
                var yilouData = _showData;

                StringBuilder _details = new StringBuilder("\n遗漏详情：");

                IOrderedEnumerable<KeyValuePair<int, List<int>>> _yilouData1;
                // The chosen order feeds both the chart points and the details text.
                if (OrderType != 0)
                    _yilouData1 = yilouData.OrderBy(subgp => subgp.Key);
                else
                   _yilouData1 = yilouData.OrderByDescending(subgp => subgp.Value[0]);
                foreach (var subgp in _yilouData1)
                {
                    DataPoint _point = new DataPoint();
                    _point.YValue = subgp.Value[0];

                    // Keys are padded to the lottery's NumberStringLen, not the MaxValue width
                    // used for the trend dialog, and are replaced by the norm's Map entry when one
                    // exists.
                    string _nString = subgp.Key.ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString());
                    if (CurrentNorm.Map != null && CurrentNorm.Map.ContainsKey(subgp.Key))
                    {
                        _nString = CurrentNorm.Map[subgp.Key];
                    }
                    _point.AxisXLabel = _nString;

                    _series1.DataPoints.Add(_point);

                    _details.Append(_nString).Append(":").Append(subgp.Value[0]).Append("  ");
                }

                // The ranking line always sorts by leading gap descending, whatever OrderType is,
                // and sums the leading gaps for the average.
                StringBuilder _orderInfo = new StringBuilder("遗漏排序：");
                int _sum = 0;
                foreach (var subgp in yilouData.OrderByDescending(subgp => subgp.Value[0]))
                {
                    string _nString = subgp.Key.ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen.ToString());
                    if (CurrentNorm.Map != null && CurrentNorm.Map.ContainsKey(subgp.Key))
                    {
                        _nString = CurrentNorm.Map[subgp.Key];
                    }
                    _orderInfo.Append(_nString).Append(" ");
                    _sum += subgp.Value[0];
                }
                _orderInfo.Append("\n平均遗漏：");
                // This is integer division: leading gaps summing to 7 over 3 values print 2.
                _orderInfo.Append(_sum / yilouData.Count);

                TextBox_Result.Text = _orderInfo.ToString() + _details.ToString();
            }
        }

        /// <summary>
        /// 延时更新数据显示
        /// </summary>
        private void UpdateDataViewAsync(bool Animated = true)
        {
            // Calls made in the same dispatcher turn collapse into one redraw, which uses the
            // Animated value of the first queued call.
            _needUpdateView = true;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_needUpdateView)
                {
                    _needUpdateView = false;
                    main_chart.AnimatedUpdate = Animated;
                    UpdateDataView();
                }
            }));
        }

        private void ApplyChartTheme()
        {
            // Theme index 0 to 2 maps to the chart's Theme1 to Theme3; any other value leaves the
            // chart's theme unchanged.
            switch (Theme)
            {
                case 0:
                    {
                        this.main_chart.Theme = "Theme1";
                        break;
                    }
                case 1:
                    {
                        this.main_chart.Theme = "Theme2";
                        break;
                    }
                case 2:
                    {
                        this.main_chart.Theme = "Theme3";
                        break;
                    }
                default:
                    break;
            }
        }

        private void ApplyChartType()
        {
            switch (ChartType)
            {
                case 0:
                    {
                        _series1.RenderAs = RenderAs.Column;
                        break;
                    }
                case 1:
                    {
                        _series1.RenderAs = RenderAs.Pie;
                        break;
                    }
                default:
                    break;
            }
        }



        #region Event Handlers

        private void OnDataManager_DataSourceChanged()
        {
            // While frozen, only the flag is set. Otherwise the source data is re-trimmed, the
            // gaps recomputed and any open dialogs refreshed.
            if (IsFrozen)
            {
                _needUpdateData = true;
            }
            else
            {
                _needUpdateData = false;
                ShowLatestLotteryNumber();
                UpdateSourceData();
                LoadData();

                // 通知子窗口 历史表现做相应的刷新
                UpdateYilouZouShi();
                UpdateYilouTongJi();
            }
        }

        private void OnNormManager_NormsCollectionChanged()
        {
            if (IsFrozen)
            {
                _needUpdateShowNormList = true;
            }
            else
            {
                _needUpdateShowNormList = false;
                UpdateShowNormList();
            }
        }

        private void NormListPresenter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Empty selections and group header nodes are ignored; only norm items change
            // CurrentNorm.
            if (NormListPresenter.SelectedItem == null)
                return;
            TreeViewItem item = NormListPresenter.SelectedItem as TreeViewItem;
            if (item != null)
                return;
            CurrentNorm = NormListPresenter.SelectedItem as LotteryDataNorm;
        }

        #endregion

        #region UI Event Handlers

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is added on every Loaded and removed on Unloaded, keeping one
            // subscription per load.
            _parentWindow = Window.GetWindow(this);

            _parentWindow.StateChanged += _parentWindow_StateChanged;

            // _isLoaded guards this, so a later Loaded event after an unload neither rebuilds the
            // chart nor resets the tree.
            if (_isLoaded == false)
            {
                _isLoaded = true;

                // 渲染完成后，加载
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    InitChartComponent();
                    LoadNormConfig();
                }));
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_parentWindow != null)
            {
                _parentWindow.StateChanged -= _parentWindow_StateChanged;
                _parentWindow = null;
            }
        }

        // 解决显示区域不刷新问题
        private void _parentWindow_StateChanged(object sender, EventArgs e)
        {
            // Hides the chart, then shows it again on a later dispatcher turn, forcing a fresh
            // layout after the window state changes.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                main_chart.Visibility = Visibility.Collapsed;
                main_chart.UpdateLayout();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    main_chart.Visibility = Visibility.Visible;
                    main_chart.UpdateLayout();
                }));
            }));
        }

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        private void Button_ZouShi_Click(object sender, RoutedEventArgs e)
        {
            // Creates a new dialog on each click and fills it before the modal ShowDialog call, so
            // it opens with current data. While it is open, data notices refresh it through
            // UpdateYilouZouShi.
            _yilouZouShiWindow = new DataYiLouZouShiWindow();
            _yilouZouShiWindow.Owner = _parentWindow;
            _yilouZouShiWindow.Closed += (isender, ie) =>
            {
                _yilouZouShiWindow = null;
            };
            UpdateYilouZouShi();
            _yilouZouShiWindow.ShowDialog();
        }

        private void Button_TongJi_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the trend dialog, using the statistics dialog and UpdateYilouTongJi.
            _yilouTongJiWindow = new DataYiLouTongJiWindow();
            _yilouTongJiWindow.Owner = _parentWindow;
            _yilouTongJiWindow.Closed += (isender, ie) =>
            {
                _yilouTongJiWindow = null;
            };
            UpdateYilouTongJi();
            _yilouTongJiWindow.ShowDialog();
        }

        private void Button_ExportImage_Click(object sender, RoutedEventArgs e)
        {
            main_chart.Export();
        }

        #region IPage 成员

        public void ApplyChangedGlobalInfo()
        {
            // The norm list is rebuilt before the data refresh. Each handler clears its flag only
            // when IsFrozen is false, so a still-frozen page keeps the flags set.
            if (_needUpdateShowNormList)
            {
                this.OnNormManager_NormsCollectionChanged();
            }
            if (this._needUpdateData)
            {
                this.OnDataManager_DataSourceChanged();
            }
        }

        public void Release()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            // Notices arriving before the first Loaded are dropped, not recorded. Change types
            // other than the two handled here are ignored.
            if (!this._isLoaded)
            {
                return;
            }
            if (changeType == GlobalInfoType.DataSourceChange)
            {
                this.OnDataManager_DataSourceChanged();
                return;
            }
            if (changeType != GlobalInfoType.NormsCollectionChange)
            {
                return;
            }
            this.OnNormManager_NormsCollectionChanged();
        }


        private void ShowTree_Click(object sender, RoutedEventArgs e)
        {
            // Collapses every top-level group node and, through CollapseTreeviewItems, any
            // generated child containers below it.
            foreach (object item in NormListPresenter.Items)
            {
                TreeViewItem _item = NormListPresenter.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                CollapseTreeviewItems(_item);
            }
        }

        private void CollapseTreeviewItems(TreeViewItem Item)
        {
            Item.IsExpanded = false;
            foreach (object item2 in Item.Items)
            {
                // Child containers are looked up through the tree's top-level
                // ItemContainerGenerator, and a null result is skipped.
                TreeViewItem _item = NormListPresenter.ItemContainerGenerator.ContainerFromItem(item2) as TreeViewItem;
                if (_item != null)
                {
                    _item.IsExpanded = false;
                    if (_item.HasItems)
                    {
                        CollapseTreeviewItems(_item);
                    }
                }
            }
        }
    }
}
