/*
 * Shows a notice window in the bottom-right corner of the work area that lists AlarmInfo items and
 * keeps the latest instance in a static field. The user picks items there and hands them to
 * subscribers of AppendGroup or SendGroup. ShowAlarm replaces an earlier window by flagging it so
 * that OnClosing lets it really close, and the Closed handler then clears the static field. Any
 * other close is turned into Hide, so the window stays referenced. Buttons select all items, none
 * or the inverse, and a checkbox switches the current client's IsAlarmMonitored flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// AlarmNoticeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmNoticeWindow : CSWindow
    {
        #region 变量

        /// <summary>
        /// Latest window created by ShowAlarm; the Closed handler clears it once a replaced window
        /// has really closed.
        /// </summary>
        private static AlarmNoticeWindow _alarmWindow = null;
        private DispatcherTimer _timer = null;
        /// <summary>
        /// Set only by ShowAlarm just before it closes this instance; while it is false, OnClosing
        /// cancels every close and hides the window.
        /// </summary>
        private bool _isReplaced = false;

        /// <summary>
        /// 注意警报信息界面接受到的信息
        /// </summary>
        private List<AlarmInfo> _alarmInfos = null;
        #endregion

        #region 事件
        /// <summary>
        /// 生成组号条件事件
        /// </summary>
        public event EventHandler<AlarmEventArgs> AppendGroup;

        /// <summary>
        /// 发送订单事件
        /// </summary>
        public event EventHandler<AlarmEventArgs> SendGroup;
        #endregion

        #region 公开方法
        public static AlarmNoticeWindow ShowAlarm(List<AlarmInfo> alarmInfos)
        {
            if (_alarmWindow != null)
            {
                // The earlier window is marked as replaced, so this call really closes it.
                _alarmWindow._isReplaced = true;
                _alarmWindow.Close();
            }

            _alarmWindow = new AlarmNoticeWindow();

            // Puts the window in the bottom-right corner of the work area, using the Width and
            // Height set on the window itself.
            _alarmWindow.Top = SystemParameters.WorkArea.Height - _alarmWindow.Height;
            _alarmWindow.Left = SystemParameters.WorkArea.Width - _alarmWindow.Width;

            _alarmWindow.Closed += _alarmWindow_Closed;

            // Binds the list and shows the window before returning it, so the caller can then
            // subscribe to AppendGroup and SendGroup.
            _alarmWindow.InnerShowAlarm(alarmInfos);

            return _alarmWindow;
        }

        private static void _alarmWindow_Closed(object sender, EventArgs e)
        {
            _alarmWindow = null;
        }
        #endregion

        #region 构造函数
        public AlarmNoticeWindow()
        {
            InitializeComponent();
            // Registered with handledEventsToo set to true, so these handlers run even when a
            // child element has already handled the mouse event.
            this.AddHandler(MouseEnterEvent, new MouseEventHandler(AlarmNoticeWindow_MouseEnter), true);
            this.AddHandler(MouseLeaveEvent, new MouseEventHandler(AlarmNoticeWindow_MouseLeave), true);
        }

        /// <summary>
        /// Unless the window is being replaced, closing is cancelled and the window is hidden, so
        /// Close() does not raise Closed for this window.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (_isReplaced)
            {
                base.OnClosing(e);
                return;
            }
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// 窗体离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AlarmNoticeWindow_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 窗体进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AlarmNoticeWindow_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="alarmInfos"></param>
        private void InnerShowAlarm(List<AlarmInfo> alarmInfos)
        {
            try
            {
                _alarmInfos = alarmInfos;

                // The list is bound directly, so the ListBox items are the same AlarmInfo objects
                // that the button handlers later look for in SelectedItems.
                this.AlarmListBox.ItemsSource = _alarmInfos;

                this.Show();
            }
            catch (Exception)
            {
            }
        }
        private void _timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped and dropped before closing so the tick acts only once; Close
            // then hides this window unless it is being replaced.
            _timer.Stop();
            _timer = null;

            this.Close();
        }
        #endregion

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.AlarmListBox.SelectAll();
            this.AlarmListBox.Focus();
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            this.AlarmListBox.SelectedItems.Clear();
            this.AlarmListBox.Focus();
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            List<AlarmInfo> selectItems = new List<AlarmInfo>();
            List<AlarmInfo> unSelectItems = new List<AlarmInfo>();

            // Inverts the selection: for items A, B and C with only A selected, B and C end up
            // selected and A does not.
            foreach (AlarmInfo alarm in this._alarmInfos)
            {
                if (this.AlarmListBox.SelectedItems.Contains(alarm))
                {
                    selectItems.Add(alarm);
                }
                else
                {
                    unSelectItems.Add(alarm);
                }
            }

            // The selection is cleared first because the unselected items are then added back one
            // at a time into SelectedItems.
            this.AlarmListBox.SelectedItems.Clear();
            foreach (AlarmInfo alarm in unSelectItems)
            {
                this.AlarmListBox.SelectedItems.Add(alarm);
            }
            this.AlarmListBox.Focus();
        }

        private void checkBox_NoAlarm_Checked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checking the box stops alarm monitoring on the current client, and unchecking it
            // turns monitoring back on.
            CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.IsAlarmMonitored = false;
        }

        private void checkBox_NoAlarm_Unchecked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.IsAlarmMonitored = true;
        }

        private void button_Setting_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            AlarmSettingWindow.ShowAlarmSettingWindow();
        }

        private void button_AppendGroup_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // With nothing selected, a prompt is shown and no event is raised.
            if (this.AlarmListBox.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请先选择要生成组号条件的警报信息。", "信息提示", this, CSMesType.Type_OK, CSMesButtons.Button_OK);
                return;
            }

            // If nothing is subscribed, the click does nothing further.
            if (AppendGroup != null)
            {
                List<AlarmInfo> selectItems = new List<AlarmInfo>();

                // Walking _alarmInfos instead of SelectedItems passes the selected alarms in list
                // order, not in the order the user picked them.
                foreach (AlarmInfo alarm in this._alarmInfos)
                {
                    if (this.AlarmListBox.SelectedItems.Contains(alarm))
                    {
                        selectItems.Add(alarm);
                    }
                }

                AppendGroup(this, new AlarmEventArgs(selectItems));
            }
        }

        private void button_SendGroup_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.AlarmListBox.SelectedItems.Count == 0)
            {
                CSMessageBox.Show("请先选择要生成组号条件的警报信息。", "信息提示", this, CSMesType.Type_OK, CSMesButtons.Button_OK);
                return;
            }

            if (SendGroup != null)
            {
                List<AlarmInfo> selectItems = new List<AlarmInfo>();

                // Collects the selected items the same way as for AppendGroup, in list order,
                // before raising SendGroup.
                foreach (AlarmInfo alarm in this._alarmInfos)
                {
                    if (this.AlarmListBox.SelectedItems.Contains(alarm))
                    {
                        selectItems.Add(alarm);
                    }
                }

                SendGroup(this, new AlarmEventArgs(selectItems));
            }
        }
    }
}
