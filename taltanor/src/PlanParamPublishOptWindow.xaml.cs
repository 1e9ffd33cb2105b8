/*
 * Runs the current plan once per parameter on a background worker and shows each parameter as a
 * row of statistics: hit rate, streak counts and the next forecast. Rows go to one of two grids,
 * the left one for parameters whose AutoExecute flag is off and the right one for those marked for
 * group sending. A fresh token object in _computeKey ties each run to its queued UI updates, so
 * results from an older run are dropped once a newer run starts. While a run is active the grids
 * are unbound and a progress indicator shows. The buttons move rows between the lists by flipping
 * AutoExecute on the shared parameter objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using Brushes = System.Windows.Media.Brushes;
using System.Windows.Controls;
using System.Windows.Threading;

namespace taltanor
{
    /// <summary>
    /// PlanParamPublishOptWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlanParamPublishOptWindow : CSWindow
    {
        #region Const

        const string SETTING_NODE_NAME = "PlanParamPublishOptWindow";

        #endregion

        #region Private Variables

        /// <summary>
        /// Snapshot of the client's data source, taken at the start of each run and read by the
        /// worker.
        /// </summary>
        private List<LotteryData> _dataSource;
        private int _planDataCount;

        private IDataPlan _currentPlan;
        private ObservableCollection<PlanStateInfo> _planStateInfoList = new ObservableCollection<PlanStateInfo>();
        private ObservableCollection<PlanStateInfo> _planStateInfoList2 = new ObservableCollection<PlanStateInfo>();
        /// <summary>
        /// Identifies the run in progress, and null means idle. It is compared by reference with
        /// the key captured by the worker and its queued callbacks.
        /// </summary>
        private object _computeKey;

        private ListCollectionView _planStateInfoListView;
        private ListCollectionView _planStateInfoListView2;

        #endregion

        #region Constructors

        public PlanParamPublishOptWindow(IDataPlan plan, int planDataCount)
        {
            this.InitializeComponent();

            _planDataCount = planDataCount;
            _currentPlan = plan;

            this.IsEnabled = _currentPlan != null;

            // The default views are kept so UpdateUI can rebind these same views after unbinding
            // the grids during a run.
            _planStateInfoListView = CollectionViewSource.GetDefaultView(_planStateInfoList) as ListCollectionView;
            this.DataGrid_Main.ItemsSource = _planStateInfoListView;

            _planStateInfoListView2 = CollectionViewSource.GetDefaultView(_planStateInfoList2) as ListCollectionView;
            this.DataGrid_Main2.ItemsSource = _planStateInfoListView2;

            this.Loaded += new RoutedEventHandler(PlanParamViewWindow_Loaded);
        }

        private void PlanParamViewWindow_Loaded(object sender, RoutedEventArgs e)
        {

            StartCompute();
        }

        #endregion

        #region Public Methods

        public void StartCompute()
        {
            object computeKey = new object();

            // The key is published before the lock is taken. A worker still inside its loop from
            // an earlier run sees the change at its next parameter, breaks out and releases the
            // lock this call is waiting for.
            _computeKey = computeKey;

            lock (this)
            {
                _dataSource = LotteryApp.CurApp.CurClient.DataManager.DataSource;

                // With no data nothing is cleared and no worker starts, so rows from an earlier
                // run stay in place.
                if (_dataSource.Count == 0)
                {
                    return;
                }

                // Both lists are cleared here, so rows from a previous run are not kept next to
                // the new results.
                _planStateInfoList.Clear();
                _planStateInfoList2.Clear();

                // _computeKey is non-null at this point, so this call unbinds both grids and shows
                // the progress indicator.
                UpdateUI();
            }

            var bkWorker = new BackgroundWorker();

            bkWorker.DoWork += (s, ex) =>
                {
                    lock (this)
                    {
                        // The worker holds the same lock for its whole loop, so another
                        // StartCompute cannot swap _dataSource while parameters are being
                        // evaluated.
                        foreach (var pItem in _currentPlan.Parameters)
                        {
                            if (computeKey != _computeKey) break;

                            List<DMSMResult> dmsmResultList = DataPlanSubPage.ExecutePlan(
                                _currentPlan,
                                pItem,
                                _dataSource,
                                _planDataCount, false, 0, 0);

                            // The last entry supplies the forecast string and the StartTerm used
                            // below. ClycleCount leaves it out by using Count - 1.
                            DMSMResult nextResult = dmsmResultList[dmsmResultList.Count - 1];

                            // Hit rate over settled results: entries with Result > 0 divided by
                            // entries whose Result is not -1. For example, 3 positive out of 4
                            // settled entries, plus one -1, gives 0.75. If every entry is -1, the
                            // float division is 0/0 and yields NaN.
                            float planCorrection = 
                                dmsmResultList.Count(x => x.Result > 0) / 
                                (float)dmsmResultList.Count(x => x.Result != -1);

                            // The array is read by position below. Indexes 0 and 1 fill MaxRight
                            // and CurRight, and indexes 2 and 3 fill MaxError and CurError.
                            var vs = DataPlanSubPage.GetContinuationProperties(dmsmResultList, pItem.PlanCycle).Data as int[];

                            // For example, a PlanCycle of 3 and a last sub-cycle index of 1 give 3
                            // - 1 + 1 = 3.
                            int remainCount = pItem.PlanCycle - DataPlanSubPage.GetLastSubClycleIndex(nextResult.StartTerm) + 1;

                            // The parameter's stored AutoExecute flag picks the starting grid: off
                            // goes to the left list, on goes to the right one.
                            if (!pItem.AutoExecute)
                            {
                                // Rows are added through the dispatcher because the collections
                                // are bound to UI controls. The key is checked again on the UI
                                // thread because a newer run may have started after this row was
                                // queued.
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (computeKey != _computeKey) return;

                                    var result = new PlanStateInfo()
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

                                    this._planStateInfoList.Add(result);
                                }));
                            }
                            else
                            {
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (computeKey != _computeKey) return;

                                    var result = new PlanStateInfo()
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

                                    this._planStateInfoList2.Add(result);
                                }));
                            }
                        }
                    }

                    // This callback is queued after every row of the run, so the grids are rebound
                    // only after all of its rows are added. Clearing the key marks the window
                    // idle.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (computeKey != _computeKey) return;

                        this._computeKey = null;

                        UpdateUI();
                    }));
                };

            bkWorker.RunWorkerCompleted += (s, ce) =>
                {
                    // A successful run is finished by the callback queued in DoWork. This handler
                    // only acts on an error, which skips that callback, and only if no newer run
                    // has taken over.
                    if (ce.Error == null || computeKey != _computeKey) return;

                    this._computeKey = null;

                    UpdateUI();

                    CSMessageBox.Show(ce.Error.Message, "信息提示");
                };

            bkWorker.RunWorkerAsync();
        }

        private void UpdateUI()
        {
            // The grids stay unbound while a run is active. They are rebound to the kept views
            // once it finishes, so the rows appear together.
            if (_computeKey == null)
            {
                this.DataGrid_Main.ItemsSource = _planStateInfoListView;
                this.DataGrid_Main2.ItemsSource = _planStateInfoListView2;
            }
            else
            {
                this.DataGrid_Main.ItemsSource = null;
                this.DataGrid_Main2.ItemsSource = null;
            }

            this.ProgressIndicator_Main.IsIndicating = _computeKey != null;
        }

        #endregion

        #region Base Override


        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        #endregion

        #region Event


        private void Button_Send_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.DataGrid_Main.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请在左边的公式库中选择要群发的公式。", "信息提示");
                return;
            }

            // AutoExecute lives on the plan's parameter objects, so this flag also decides which
            // grid those parameters land in on the next run.
            foreach (PlanStateInfo item in this.DataGrid_Main.SelectedItems)
            {
                item.Parameter.AutoExecute = true;
            }

            // Send replaces the right list. Every row already there is unflagged and returned to
            // the left list before the newly flagged rows are moved across.
            foreach (PlanStateInfo item in this._planStateInfoList2)
            {
                item.Parameter.AutoExecute = false;

                this._planStateInfoList.Add(item);
            }

            this._planStateInfoList2.Clear();

            // ToList takes a copy so rows can be removed from the collection being filtered.
            foreach (PlanStateInfo item in this._planStateInfoList.Where(x => x.Parameter.AutoExecute).ToList())
            {
                this._planStateInfoList.Remove(item);
                this._planStateInfoList2.Add(item);
            }
        }

        private void Button_Append_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.DataGrid_Main.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请在左边的公式库中选择要群发的公式。", "信息提示");
                return;
            }

            foreach (PlanStateInfo item in this.DataGrid_Main.SelectedItems)
            {
                item.Parameter.AutoExecute = true;
            }

            // Unlike Send, Append keeps the rows already in the right list and only adds the
            // selection.
            foreach (PlanStateInfo item in this._planStateInfoList.Where(x => x.Parameter.AutoExecute).ToList())
            {
                this._planStateInfoList.Remove(item);
                this._planStateInfoList2.Add(item);
            }
        }

        private void Button_Delete_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.DataGrid_Main2.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请在右边的列表中选择要取消群发的公式。", "信息提示");
                return;
            }

            foreach (PlanStateInfo item in this.DataGrid_Main2.SelectedItems)
            {
                item.Parameter.AutoExecute = false;
            }

            // Moves back only the rows just unflagged. Rows still flagged stay on the right.
            foreach (PlanStateInfo item in this._planStateInfoList2.Where(x => !x.Parameter.AutoExecute).ToList())
            {
                this._planStateInfoList2.Remove(item);
                this._planStateInfoList.Add(item);
            }
        }

        private void Button_Clear_Click_1(object sender, RoutedEventArgs e)
        {
            // Empties the right list, unflagging each row and returning it to the left list. No
            // selection is needed.
            foreach (PlanStateInfo item in this._planStateInfoList2)
            {
                item.Parameter.AutoExecute = false;

                this._planStateInfoList.Add(item);
            }

            this._planStateInfoList2.Clear();
        }

        #endregion
    }
}
