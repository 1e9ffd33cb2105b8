/*
 * Hosts a tree of all plans grouped by Group, plus one tab per opened plan. Each tab holds a
 * DataPlanSubPage, and this page re-raises its SendGroupExpression. Buttons open the editing,
 * naming, text, number and format windows, and a single shared DispatcherTimer refreshes the text
 * window from GetPlanText. Global-info notifications are stored in _pendingChange and _dataChanged
 * and applied at once or after unfreezing. A plan change rebuilds the tree, every open tab reruns,
 * and after new draw data the open plans are checked for miss streaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// 计划追号页
    /// </summary>
    public partial class DataPlanPage : UserControl, IPage
    {
        /// <summary>
        /// 发送计划条件到缩水组号，Param 为 object[]{IDataPlan, DMSMObject, bool 是否清空}
        /// </summary>
        public event EventHandler<CSEventArgs> SendGroupExpression;

        /// <summary>
        /// 计划文本窗口的定时刷新
        /// </summary>
        private DispatcherTimer _planTextTimer;

        public DataPlanPage()
        {
            InitializeComponent();
            drawInfoView.RefreshInfo();
            LoadPlanTree();
        }

        #region 计划列表

        /// <summary>
        /// 按分组列出指标管理器的所有计划
        /// </summary>
        private void LoadPlanTree()
        {
            TreeView_Plans.Items.Clear();
            // Plans are sorted with PlanComparer.Default before grouping; GroupBy keeps that
            // order, so groups appear in the order of their first plan, and plans stay sorted
            // inside each group.
            foreach (var group in CoreApp.Current.CurrentClient.NormManager.GetDataPlanList().OrderBy(x => x, PlanComparer.Default).GroupBy(x => x.Group))
            {
                // Group nodes carry no Tag, so double-clicking one opens nothing.
                CSTreeViewItem groupItem = new CSTreeViewItem() { Header = group.Key };
                foreach (IDataPlan plan in group)
                {
                    groupItem.Items.Add(new CSTreeViewItem() { Header = plan.Name, Tag = plan });
                }
                TreeView_Plans.Items.Add(groupItem);
            }
        }

        /// <summary>
        /// 打开计划页，已打开的只切换过去
        /// </summary>
        private void OpenPlan(IDataPlan plan)
        {
            // Tabs are matched by the plan reference stored in DataContext, so opening the same
            // plan again only selects its tab.
            CSTabItem tabItem = TabControl_OpenPlans.Items.FirstOrDefault(x => x.DataContext == plan);
            if (tabItem == null)
            {
                DataPlanSubPage subPage = new DataPlanSubPage(plan);
                subPage.SendGroupExpression += (s, e) =>
                {
                    if (SendGroupExpression != null)
                    {
                        // The sub-page's event arguments are passed on unchanged, with this page
                        // as sender.
                        SendGroupExpression(this, e);
                    }
                };
                tabItem = new CSTabItem() { Header = plan.Name, DataContext = plan, Child = subPage, CloseButtonVisibility = Visibility.Visible };
                TabControl_OpenPlans.Items.Add(tabItem);
            }
            tabItem.IsSelected = true;
            // Public.name follows the plan most recently opened or selected.
            Public.name = plan.Name;
        }

        private void TreeView_Plans_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = TreeView_Plans.SelectedItem as TreeViewItem;
            if (item != null && item.Tag is IDataPlan)
            {
                OpenPlan((IDataPlan)item.Tag);
            }
        }

        /// <summary>
        /// 计划号码窗口显示选中的计划
        /// </summary>
        private void TabControl_OpenPlans_SelectedItemChanged(object sender, ValueChangedEventArgs e)
        {
            CSTabItem tabItem = e.NewValue as CSTabItem;
            if (tabItem != null)
            {
                // The header was set to plan.Name in OpenPlan, so this stores the selected plan's
                // name.
                Public.name = tabItem.Header.ToString();
            }
        }

        #endregion

        #region 计划窗口

        private void Button_EditPlan_Click(object sender, RoutedEventArgs e)
        {
            // 保存、删除自定义计划时指标管理器发出 PlansCollectionChanged，计划列表随之重新载入
            DataPlanEditWindow win = new DataPlanEditWindow() { Owner = Window.GetWindow(this) };
            win.ShowDialog();
        }

        private void Button_PlanName_Click(object sender, RoutedEventArgs e)
        {
            PlanNameWindow win = new PlanNameWindow() { Owner = Window.GetWindow(this) };
            win.ShowDialog();
        }

        /// <summary>
        /// 计划文本：打开的参与群发的计划页的文本，按窗口设的周期（秒）刷新
        /// </summary>
        private void Button_PlanText_Click(object sender, RoutedEventArgs e)
        {
            PlanInterfaceView win = new PlanInterfaceView() { Owner = Window.GetWindow(this) };
            win.TextEditor_PlanData.Text = GetPlanText();
            // Runs when the window supplies a new period. A non-positive or non-numeric value is
            // refused with a message. Otherwise any running timer is stopped and replaced, and the
            // text refreshes at once instead of waiting for the first tick.
            win.RefushData = text =>
            {
                int seconds;
                if (!int.TryParse(text, out seconds) || seconds <= 0)
                {
                    CSMessageBox.Show("刷新周期必须是大于0的整数。", "信息提示");
                    return;
                }
                if (_planTextTimer != null)
                {
                    _planTextTimer.Stop();
                }
                _planTextTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(seconds) };
                _planTextTimer.Tick += (s, ex) => win.TextEditor_PlanData.Text = GetPlanText();
                _planTextTimer.Start();
                win.TextEditor_PlanData.Text = GetPlanText();
            };
            // Closing the window stops and drops the timer, so no tick writes into the closed
            // editor.
            win.Closed += (s, ex) =>
            {
                if (_planTextTimer != null)
                {
                    _planTextTimer.Stop();
                    _planTextTimer = null;
                }
            };
            win.Show();
        }

        private void Button_PlanNumber_Click(object sender, RoutedEventArgs e)
        {
            // One PlanNumber window is kept in Public.mypm and created only when none exists yet.
            if (Public.mypm == null)
            {
                Public.mypm = new PlanNumber();
            }
            Public.mypm.Show();
            Public.mypm.Activate();
        }

        /// <summary>
        /// 群发格式：预览打开的参与群发的计划页的群发文本
        /// </summary>
        private void Button_QunFaFormat_Click(object sender, RoutedEventArgs e)
        {
            QunFaFormatEditWindow win = new QunFaFormatEditWindow() { Owner = Window.GetWindow(this), Type = 0, TabItems = TabControl_OpenPlans.Items };
            // Fills the preview before the dialog opens.
            win.GetFormatPlanDataForQunFa0(null);
            win.ShowDialog();
        }

        private string GetPlanText()
        {
            StringBuilder text = new StringBuilder();
            foreach (CSTabItem tabItem in TabControl_OpenPlans.Items)
            {
                DataPlanSubPage subPage = tabItem.Child as DataPlanSubPage;
                // Only tabs with the broadcast box ticked contribute, each block ends with CRLF,
                // and PlanQunFaFormatManager.DataCount caps how many recent predictions each
                // formula adds.
                if (subPage != null && subPage.AllowQunFa)
                {
                    text.Append(subPage.GetFormatPlanData(CoreApp.Current.CurrentClient.PlanQunFaFormatManager.DataCount)).Append("\r\n");
                }
            }
            return text.ToString();
        }

        #endregion

        #region IPage
        public bool IsFrozen { get; set; }

        /// <summary>
        /// Null when nothing is waiting; otherwise it holds the change to apply on the next
        /// ApplyChangedGlobalInfo.
        /// </summary>
        private GlobalInfoType? _pendingChange;

        /// <summary>
        /// 上次应用改变后是否有新开奖，应用时据此检查连错报警
        /// </summary>
        private bool _dataChanged;

        public void Release()
        {
            if (_planTextTimer != null)
            {
                _planTextTimer.Stop();
            }
        }

        public void Reload()
        {
            drawInfoView.RefreshInfo();
            foreach (CSTabItem tabItem in TabControl_OpenPlans.Items)
            {
                DataPlanSubPage subPage = tabItem.Child as DataPlanSubPage;
                if (subPage != null)
                {
                    subPage.RefreshData();
                }
            }
        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            // 冻结时记下改变，解冻后再应用；计划列表的改变优先于数据改变
            if (_pendingChange != GlobalInfoType.PlansCollectionChange)
            {
                // A later change never replaces a pending PlansCollectionChange, and Reload runs
                // for either kind. For example, a plan change followed by a data change while
                // frozen leaves PlansCollectionChange pending with _dataChanged true.
                _pendingChange = changeType;
            }
            // ORed, so a data change is remembered even when other notifications follow before
            // applying.
            _dataChanged |= changeType == GlobalInfoType.DataSourceChange;
            if (!IsFrozen) ApplyChangedGlobalInfo();
        }

        public void ApplyChangedGlobalInfo()
        {
            // Copied before the flags are cleared, so the alarm decision made after Reload still
            // sees it.
            bool dataChanged = _dataChanged;
            if (_pendingChange == GlobalInfoType.PlansCollectionChange)
            {
                LoadPlanTree();
            }
            _pendingChange = null;
            _dataChanged = false;
            Reload();
            if (dataChanged)
            {
                // Runs after Reload, so each sub-page's CurError comes from the rerun on the new
                // draws.
                AlarmErrorStreaks();
            }
        }

        /// <summary>
        /// 新开奖后，打开的计划当前连错达到连错报警期数（EvenWrongXML，默认5）时弹出计划报警
        /// </summary>
        private void AlarmErrorStreaks()
        {
            if (!Public.lianCuoAlarm)
            {
                return;
            }
            // A plan alarms once CurError reaches the limit: with a limit of 5, a streak of 5
            // alarms and a streak of 4 does not.
            double limit = new EvenWrongXML().RevenWrong();
            List<AlarmPlanInfo> alarms = new List<AlarmPlanInfo>();
            // Only plans open in tabs are checked, and all matches are shown together in one
            // AlarmPlanWindow call.
            foreach (CSTabItem tabItem in TabControl_OpenPlans.Items)
            {
                DataPlanSubPage subPage = tabItem.Child as DataPlanSubPage;
                if (subPage != null && subPage.CurError >= limit)
                {
                    alarms.Add(new AlarmPlanInfo() { Name = subPage.Plan.Name + "：", Value = "当前连错" + subPage.CurError + "期  " });
                }
            }
            if (alarms.Count > 0)
            {
                AlarmPlanWindow.ShowAlarm(alarms);
            }
        }
        #endregion
    }
}
