/*
 * A WPF window that runs one data plan once for each of its parameter sets against the client's
 * data source and lists a success summary per parameter set in a grid that can be filtered and
 * sorted. StartCompute runs the plan on a BackgroundWorker and posts each result row back to the
 * UI thread, and a per-run key object in _computeKey lets a newer run make an older one stop.
 * UpdateUI and SetTongjiData switch the grid, the progress indicator and a value-frequency text
 * box between the computing and finished states. The filter criteria, the comparison choices and
 * the column order are loaded from user settings in the constructor and written back in OnClosing.
 * The buttons copy the selected rows or hand them to subscribers of the three condition events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using myThemes = taltanor.myThemes;
using taltanor.myThemes;
using WF = System.Windows.Forms;
using myDataTypeDefi;
using System.Collections.ObjectModel;
using taltanor.CP.app;
using taltanor.CP.core;

namespace taltanor
{
    /// <summary>
    /// PlanParamViewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlanParamViewWindow : myThemes.CSWindow
    {
        /// <summary>
        /// Settings node under which every value this window reads or writes is stored, so the keys
        /// in the constructor and in OnClosing must stay the same.
        /// </summary>
        private const string SETTING_NODE_NAME = "PlanParamViewWindow";

        /// <summary>
        /// Raised on the UI thread when the newest run finishes; runs superseded by a later
        /// StartCompute never raise it.
        /// </summary>
        public event EventHandler ComputeCompleted;

        #region 保存分组条件的事件

        /// <summary>
        /// Args carry a List&lt;DMSMObject&gt; built from the selected rows; the window closes
        /// after raising it.
        /// </summary>
        public event EventHandler<CSEventArgs> OnAppendGroupCondition;

        /// <summary>
        /// Same payload as OnAppendGroupCondition, raised by the send button instead of the append
        /// button.
        /// </summary>
        public event EventHandler<CSEventArgs> OnSendGroupCondition;

        /// <summary>
        /// Args carry the Parameter of each row removed from the grid.
        /// </summary>
        public event EventHandler<CSEventArgs> OnDeleteParameters;

        #endregion

        /// <summary>
        /// Reference to the client's data source taken at the start of each run and read by the
        /// background worker.
        /// </summary>
        List<LotteryData> _dataSource;

        /// <summary>
        /// Passed to ExecutePlan for every parameter set and also used as the upper limit of the
        /// cycle-count filter editor.
        /// </summary>
        int _planDataCount;

        /// <summary>
        /// Every computed row, whether or not the filter currently shows it; rows are only added on
        /// the UI thread.
        /// </summary>
        ObservableCollection<PlanStateInfo> _planStateInfoList = new ObservableCollection<PlanStateInfo>();

        /// <summary>
        /// Plan whose Parameters are enumerated; when it is null the whole window is disabled.
        /// </summary>
        IDataPlan _currentPlan;

        /// <summary>
        /// Identity token of the run in progress, compared by reference; null means no run is
        /// active and the finished view applies.
        /// </summary>
        object _computeKey;

        /// <summary>
        /// Default view of _planStateInfoList that carries the filter and the sort, and is what the
        /// grid binds to once a run ends.
        /// </summary>
        ListCollectionView _planStateInfoListView;

        /// <summary>
        /// Shared by all seven comparison combo boxes; its positions 0, 1 and 2 are the codes
        /// CompareValue checks.
        /// </summary>
        List<string> _logicList;

        public PlanParamViewWindow(IDataPlan plan, int planDataCount)
        {
            this.InitializeComponent();
            this._planDataCount = planDataCount;

            // Limits the cycle-count criterion to the number of plan data items.
            NumberEditor_ClycleCount.MaxValue = planDataCount;
            _logicList = new List<string>(3) { "=", "<=", ">=" };
            ComboBox_Correction_Logic.ItemsSource = _logicList;
            ComboBox_ClycleCount_Logic.ItemsSource = _logicList;
            ComboBox_RemainTermCount_Logic.ItemsSource = _logicList;
            ComboBox_MaxError_Logic.ItemsSource = _logicList;
            ComboBox_MaxRight_Logic.ItemsSource = _logicList;
            ComboBox_CurError_Logic.ItemsSource = _logicList;
            ComboBox_CurRight_Logic.ItemsSource = _logicList;

            //读取用户配置
            ComboBox_Correction_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_Correction_Logic", 2, SETTING_NODE_NAME);
            ComboBox_ClycleCount_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_ClycleCount_Logic", 2, SETTING_NODE_NAME);
            ComboBox_RemainTermCount_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_RemainTermCount_Logic", 2, SETTING_NODE_NAME);
            ComboBox_MaxError_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_MaxError_Logic", 1, SETTING_NODE_NAME);
            ComboBox_MaxRight_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_MaxRight_Logic", 2, SETTING_NODE_NAME);
            ComboBox_CurError_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_CurError_Logic", 1, SETTING_NODE_NAME);
            ComboBox_CurRight_Logic.SelectedIndex = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<int>("ComboBox_CurRight_Logic", 2, SETTING_NODE_NAME);
            NumberEditor_ClycleCount.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("ClycleCount", 0, SETTING_NODE_NAME);
            NumberEditor_Correction.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("Correction", 0, SETTING_NODE_NAME);
            NumberEditor_RemainTermCount.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("RemainTermCount", 1, SETTING_NODE_NAME);
            NumberEditor_MaxError.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("MaxError", 3, SETTING_NODE_NAME);
            NumberEditor_MaxRight.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("MaxRight", 3, SETTING_NODE_NAME);
            NumberEditor_CurError.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("CurError", 0, SETTING_NODE_NAME);
            NumberEditor_CurRight.Value = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<double>("CurRight", 0, SETTING_NODE_NAME);
            CheckBox_Correction.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_Correction", false, SETTING_NODE_NAME);
            CheckBox_ClycleCount.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_ClycleCount", false, SETTING_NODE_NAME);
            CheckBox_RemainTermCount.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_RemainTermCount", false, SETTING_NODE_NAME);
            CheckBox_MaxError.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_MaxError", false, SETTING_NODE_NAME);
            CheckBox_MaxRight.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_MaxRight", false, SETTING_NODE_NAME);
            CheckBox_CurError.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_CurError", false, SETTING_NODE_NAME);
            CheckBox_CurRight.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_CurRight", false, SETTING_NODE_NAME);
            CheckBox_ShowParam.IsChecked = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<bool>("CheckBox_ShowParam", false, SETTING_NODE_NAME);
            _currentPlan = plan;

            // Must run after InitializeComponent, because it looks up the grid columns by header.
            LoadColumnOrder();

            this.IsEnabled = _currentPlan != null;

            // Filtering is set on the default view, so the grid, the statistics and the delete
            // logic all see the same filtered rows.
            _planStateInfoListView = CollectionViewSource.GetDefaultView(_planStateInfoList) as ListCollectionView;
            _planStateInfoListView.Filter = Filter;
            // The first computation starts only once the window is loaded; StartCompute can be
            // called again later to restart it.
            this.Loaded += PlanParamViewWindow_Loaded;
        }

        void PlanParamViewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.StartCompute();
        }

        /// <summary>
        /// Starts a new run; assigning a fresh key first makes any earlier worker stop at its next
        /// key check, and this call then waits on the lock until that worker leaves its loop. If
        /// the data source is empty it returns without clearing rows or starting a worker.
        /// </summary>
        public void StartCompute()
        {
            object computeKey = new object();
            this._computeKey = computeKey;
            lock (this)
            {
                _dataSource = LotteryApp.CurApp.CurClient.DataManager.DataSource;
                if (_dataSource.Count == 0)
                {
                    return;
                }
                // Clearing happens under the lock, so no earlier worker is still walking the
                // parameters while the list is emptied.
                _planStateInfoList.Clear();
                // With a non-null key this detaches the grid, clears sorting and shows the
                // progress indicator.
                UpdateUI();
            }
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            // Runs on a thread-pool thread; all access to UI objects and to _planStateInfoList is
            // posted through the Dispatcher.
            worker.DoWork += (s, ex) =>
            {
                lock (this)
                {
                    //把所有参数方案都跑一遍 看哪一个最稳定
                    foreach (var pItem in _currentPlan.Parameters)
                    {
                        // A newer StartCompute replaced the key, so this run stops adding rows.
                        if (computeKey != _computeKey)
                        {
                            break;
                        }

                        //编写里面的数据
                        var dmsmResultList = DataPlanSubPage.ExecutePlan(_currentPlan, pItem, _dataSource, _planDataCount, false, 0, 0);
                        // The last entry of the result list is used as the forecast for the next
                        // term, which is why it is excluded from ClycleCount below.
                        var nextResult = dmsmResultList[dmsmResultList.Count - 1];
                        // Hit rate among results that are not -1. Example: 10 results with 6 above
                        // 0 and one equal to -1 give 6 / 9 ≈ 0.667; results of 0 count only in the
                        // denominator.
                        float planCorrection = (float)dmsmResultList.Count(x => x.Result > 0) / (float)dmsmResultList.Count(x => x.Result != -1);
                        // The four values are mapped as index 0 MaxRight, 1 CurRight, 2 MaxError,
                        // 3 CurError in the row built below.
                        int[] vs = DataPlanSubPage.GetContinuationProperties(dmsmResultList, pItem.PlanCycle).Data as int[];
                        // Example: PlanCycle 3 and a last sub-cycle index of 1 give 3 - 1 + 1 = 3.
                        int remainCount = pItem.PlanCycle - DataPlanSubPage.GetLastSubClycleIndex(nextResult.StartTerm) + 1;
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Checked again on the UI thread because a new run may have started
                            // after this callback was queued.
                            if (computeKey != _computeKey)
                            {
                                return;
                            }
                            PlanStateInfo info = new PlanStateInfo()
                            {
                                Parameter = pItem,
                                RemainTermCount = remainCount,
                                Correction = planCorrection,
                                ClycleCount = dmsmResultList.Count - 1,
                                MaxError = vs[2],
                                CurError = vs[3],
                                MaxRight = vs[0],
                                CurRight = vs[1],
                                DMSMResultData = nextResult,
                                NextData = nextResult.GetDMSMForecastString()
                            };
                            _planStateInfoList.Add(info);
                            // Keeps the newest row in view as results arrive.
                            this.DataGrid_Main.ScrollIntoView(info);
                        }));
                    }
                }

                // Posted after the loop ends, including when it broke out early; the key check
                // below drops it for superseded runs.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (computeKey != _computeKey)
                    {
                        return;
                    }

                    // Must be cleared before UpdateUI so that it takes the finished branch and
                    // binds and sorts the grid.
                    _computeKey = null;
                    this.UpdateUI();
                    if (_planStateInfoListView.Count != 0)
                    {
                        // Selects the first row of the filtered view, which is the highest
                        // Correction after sorting.
                        DataGrid_Main.SelectedItem = _planStateInfoListView.GetItemAt(0);
                    }

                    if (ComputeCompleted != null)
                    {
                        ComputeCompleted(this, new EventArgs());
                    }
                }));
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Switches between the two display states according to _computeKey: finished binds the
        /// filtered view and sorts by Correction descending; computing unbinds the grid and removes
        /// every sort description. It then refreshes the statistics text.
        /// </summary>
        private void UpdateUI()
        {
            if (_computeKey == null)
            {
                DataGrid_Main.ItemsSource = _planStateInfoListView;
                _planStateInfoListView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Correction", System.ComponentModel.ListSortDirection.Descending));
            }
            else
            {
                DataGrid_Main.ItemsSource = null;
                _planStateInfoListView.SortDescriptions.Clear();
            }
            ProgressIndicator_Main.IsIndicating = _computeKey != null;

            SetTongjiData();
        }

        /// <summary>
        /// Counts how often each forecast value appears across the rows the filter currently shows
        /// and lists them by count, highest first, one "value：count" per line. Example: rows with
        /// values {1, 2} and {2} give "2：2" then "1：1". The text is empty while computing or when
        /// no row passes the filter.
        /// </summary>
        private void SetTongjiData()
        {
            if (_computeKey == null)
            {
                if (_planStateInfoListView.Count == 0)
                {
                    TextEditor_DataTongji.Text = "";
                    return;
                }
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                foreach (PlanStateInfo pInfo in _planStateInfoListView)
                {
                    foreach (var item in pInfo.DMSMResultData.Data.ValueList)
                    {
                        if (dictionary.ContainsKey(item))
                        {
                            dictionary[item]++;
                        }
                        else
                        {
                            dictionary[item] = 1;
                        }
                    }
                }
                StringBuilder sBuilder = new StringBuilder();
                foreach (var item in dictionary.OrderByDescending(x => x.Value))
                {
                    sBuilder.Append(item.Key).Append("：").Append(item.Value).Append("\n");
                }
                TextEditor_DataTongji.Text = sBuilder.ToString();
            }
            else
            {
                TextEditor_DataTongji.Text = "";
            }
        }

        /// <summary>
        /// Filter predicate of the view: a row passes when every checked criterion holds, and
        /// unchecked criteria are ignored. Criteria are read from the controls on each call, so
        /// edits take effect only when the view is refreshed.
        /// </summary>
        bool Filter(object value)
        {
            PlanStateInfo view = value as PlanStateInfo;
            if (view == null)
            {
                return false;
            }
            float? correction = null;
            int correctionLogic = ComboBox_Correction_Logic.SelectedIndex;
            int? clycleCount = null;
            int clycleCountLogic = ComboBox_ClycleCount_Logic.SelectedIndex;
            int? remainTermCount = null;
            int remainTermCountLogic = ComboBox_RemainTermCount_Logic.SelectedIndex;
            float? maxError = null;
            int maxErrorLogic = ComboBox_MaxError_Logic.SelectedIndex;
            float? curError = null;
            int curErrorLogic = ComboBox_CurError_Logic.SelectedIndex;
            float? maxRight = null;
            int maxRightLogic = ComboBox_MaxRight_Logic.SelectedIndex;
            float? curRight = null;
            int curRightLogic = ComboBox_CurRight_Logic.SelectedIndex;
            if (CheckBox_Correction.IsChecked == true)
            {
                // The editor takes a percentage while Correction is a fraction, so 60 becomes 0.6
                // before comparing.
                correction = (float)NumberEditor_Correction.Value / 100f;
            }
            if (CheckBox_ClycleCount.IsChecked == true)
            {
                clycleCount = (int)NumberEditor_ClycleCount.Value;
            }
            if (CheckBox_RemainTermCount.IsChecked == true)
            {
                remainTermCount = (int)NumberEditor_RemainTermCount.Value;
            }
            if (CheckBox_MaxError.IsChecked == true)
            {
                maxError = (float)NumberEditor_MaxError.Value;
            }
            if (CheckBox_CurError.IsChecked == true)
            {
                curError = (float)NumberEditor_CurError.Value;
            }
            if (CheckBox_MaxRight.IsChecked == true)
            {
                maxRight = (float)NumberEditor_MaxRight.Value;
            }
            if (CheckBox_CurRight.IsChecked == true)
            {
                curRight = (float)NumberEditor_CurRight.Value;
            }
            return ((correction == null || CompareValue((float)view.Correction, correction.Value, correctionLogic))
                && (clycleCount == null || CompareValue(view.ClycleCount, clycleCount.Value, clycleCountLogic))
                && (maxError == null || CompareValue(view.MaxError, maxError.Value, maxErrorLogic))
                && (curError == null || CompareValue(view.CurError, curError.Value, curErrorLogic))
                && (maxRight == null || CompareValue(view.MaxRight, maxRight.Value, maxRightLogic))
                && (curRight == null || CompareValue(view.CurRight, curRight.Value, curRightLogic))
                && (remainTermCount == null || CompareValue(view.RemainTermCount, remainTermCount.Value, remainTermCountLogic))
                );
        }

        /// <summary>
        /// logicType is the combo box index into _logicList: 1 tests v1 &lt;= v2, 2 tests v1 &gt;=
        /// v2, and any other value, including -1 when nothing is selected, tests exact equality.
        /// </summary>
        private bool CompareValue(float v1, float v2, int logicType)
        {
            if (logicType == 1)
            {
                return v1 <= v2;
            }
            else if (logicType == 2)
            {
                return v1 >= v2;
            }
            return v1 == v2;
        }

        /// <summary>
        /// Applies a comma-separated list of header texts saved by SaveColumnOrder. Headers with no
        /// matching column are skipped without using up a position, so "B,X,A" puts B at 0 and A at
        /// 1. An empty or missing setting leaves the XAML order.
        /// </summary>
        private void LoadColumnOrder()
        {
            string oepnValue = LotteryApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<string>("ColumnOrder", null, SETTING_NODE_NAME);
            if (string.IsNullOrWhiteSpace(oepnValue))
            {
                return;
            }
            int index = 0;
            string[] cols = oepnValue.Split(',');
            foreach (var colHeader in cols)
            {
                DataGridColumn col = DataGrid_Main.Columns.FirstOrDefault(x => x.Header.ToString() == colHeader);
                if (col != null)
                {
                    col.DisplayIndex = index;
                    index++;
                }
            }
        }

        /// <summary>
        /// Writes column headers in display order joined by commas, removing the trailing comma, in
        /// the format LoadColumnOrder reads.
        /// </summary>
        private void SaveColumnOrder()
        {
            StringBuilder sBuilder = new StringBuilder();
            foreach (DataGridColumn col in DataGrid_Main.Columns.OrderBy(x => x.DisplayIndex))
            {
                sBuilder.Append(col.Header);
                sBuilder.Append(",");
            }
            sBuilder.Remove(sBuilder.Length - 1, 1);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ColumnOrder", sBuilder.ToString(), SETTING_NODE_NAME);
        }

        #region 事件响应

        private void Button_RefreshData_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the filter with the current criteria and then recomputes the statistics for
            // the rows now visible.
            _planStateInfoListView.Refresh();
            SetTongjiData();
        }

        private void DataGrid_Main_CopyingRowClipboardContent_1(object sender, DataGridRowClipboardEventArgs e)
        {
            // Keeps only the last cell of each copied row when the grid copies to the clipboard.
            e.ClipboardRowContent.RemoveRange(0, e.ClipboardRowContent.Count - 1);
        }

        private void Button_SelectAll_Click_1(object sender, RoutedEventArgs e)
        {
            this.DataGrid_Main.SelectAll();
        }

        /// <summary>
        /// Copies the NextData text of every selected row, one per line, using the Windows Forms
        /// clipboard; a clipboard failure is shown as a warning instead of being thrown.
        /// </summary>
        private void Button_Copy_Click_1(object sender, RoutedEventArgs e)
        {
            if (DataGrid_Main.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请先选择至少一个公式。", "信息提示");
                return;
            }
            StringBuilder sBuilder = new StringBuilder();
            foreach (PlanStateInfo data in DataGrid_Main.SelectedItems)
            {
                sBuilder.Append(data.NextData);
                sBuilder.Append("\r\n");
            }

            try
            {
                WF.Clipboard.SetDataObject(sBuilder.ToString());
            }
            catch (Exception ex)
            {
                CSMessageBox.Show("复制失败：剪贴板被其他线程或应用程序占用。\n" + ex.Message, "信息提示", messageType: myThemes.CSMesType.Warning);
            }
        }

        /// <summary>
        /// Hands the DMSMObject of each selected row to the subscriber and then closes; with no
        /// subscriber nothing happens and the window stays open.
        /// </summary>
        private void Button_SendGroup_Click_1(object sender, RoutedEventArgs e)
        {
            if (DataGrid_Main.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请先选择至少一个公式。", "信息提示");
                return;
            }
            if (OnSendGroupCondition != null)
            {
                List<DMSMObject> dmObjList = new List<DMSMObject>(DataGrid_Main.SelectedItems.Count);
                foreach (PlanStateInfo item in DataGrid_Main.SelectedItems)
                {
                    dmObjList.Add(item.DMSMResultData.Data);
                }
                OnSendGroupCondition(this, new CSEventArgs(dmObjList));
                this.Close();
            }
        }

        /// <summary>
        /// Same as the send button but raises OnAppendGroupCondition.
        /// </summary>
        private void Button_AppendGroup_Click_1(object sender, RoutedEventArgs e)
        {
            if (DataGrid_Main.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请先选择至少一个公式。", "信息提示");
                return;
            }
            if (OnAppendGroupCondition != null)
            {
                List<DMSMObject> dmObjList = new List<DMSMObject>(DataGrid_Main.SelectedItems.Count);
                foreach (PlanStateInfo item in DataGrid_Main.SelectedItems)
                {
                    dmObjList.Add(item.DMSMResultData.Data);
                }
                OnAppendGroupCondition(this, new CSEventArgs(dmObjList));
                this.Close();
            }
        }

        /// <summary>
        /// Removes the selected rows and reports their parameters, and does nothing when no handler
        /// is attached.
        /// </summary>
        private void Button_Delete_Click_1(object sender, RoutedEventArgs e)
        {
            if (DataGrid_Main.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请先选择至少一个公式。", "信息提示");
                return;
            }
            if (OnDeleteParameters != null)
            {
                List<PlanStateInfo> dmObjList = new List<PlanStateInfo>(DataGrid_Main.SelectedItems.Count);
                foreach (PlanStateInfo item in DataGrid_Main.SelectedItems)
                {
                    dmObjList.Add(item);
                }
                // When the selection equals every row the filter shows, the first selected row is
                // kept, so at least one visible row remains.
                if (dmObjList.Count == _planStateInfoListView.Count)
                {
                    //保留一条数据
                    dmObjList.RemoveAt(0);
                }

                foreach (var item in dmObjList)
                {
                    // Removing from the source collection also updates the view and the grid.
                    this._planStateInfoList.Remove(item);
                }

                // Only the rows that were really removed are reported.
                OnDeleteParameters(this, new CSEventArgs(dmObjList.Select(x => x.Parameter).ToList()));
            }
        }

        private void CheckBox_ShowParam_Checked(object sender, RoutedEventArgs e)
        {
            // Index 1 is the position in the Columns collection, which is not changed by the
            // display order restored in LoadColumnOrder.
            DataGrid_Main.Columns[1].Visibility = Visibility.Visible;
        }

        private void CheckBox_ShowParam_Unchecked(object sender, RoutedEventArgs e)
        {
            DataGrid_Main.Columns[1].Visibility = Visibility.Collapsed;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The base handler runs first so that a cancelled close saves nothing.
            base.OnClosing(e);
            if (e.Cancel)
            {
                return;
            }
            // The editors' Text is stored here, while the constructor reads the same keys back as
            // double.
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Correction", NumberEditor_Correction.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ClycleCount", NumberEditor_ClycleCount.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("RemainTermCount", NumberEditor_RemainTermCount.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("MaxError", NumberEditor_MaxError.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("MaxRight", NumberEditor_MaxRight.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CurError", NumberEditor_CurError.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CurRight", NumberEditor_CurRight.Text, SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_Correction_Logic", ComboBox_Correction_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_ClycleCount_Logic", ComboBox_ClycleCount_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_RemainTermCount_Logic", ComboBox_RemainTermCount_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_MaxError_Logic", ComboBox_MaxError_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_MaxRight_Logic", ComboBox_MaxRight_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_CurError_Logic", ComboBox_CurError_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ComboBox_CurRight_Logic", ComboBox_CurRight_Logic.SelectedIndex.ToString(), SETTING_NODE_NAME);
            // IsChecked is a nullable bool, so its text is "True", "False" or empty for an
            // indeterminate state.
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_Correction", CheckBox_Correction.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_ClycleCount", CheckBox_ClycleCount.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_RemainTermCount", CheckBox_RemainTermCount.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_MaxError", CheckBox_MaxError.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_MaxRight", CheckBox_MaxRight.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_CurError", CheckBox_CurError.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_CurRight", CheckBox_CurRight.IsChecked.ToString(), SETTING_NODE_NAME);
            LotteryApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("CheckBox_ShowParam", CheckBox_ShowParam.IsChecked.ToString(), SETTING_NODE_NAME);
            // Saved last, from the columns' current DisplayIndex values, so any reordering the
            // user did in the grid is kept.
            this.SaveColumnOrder();
        }
        #endregion
    }
}
