/*
 * Shows a window in the bottom-right corner that lists name and value pairs from AlarmPlanInfo
 * items, keeping the latest instance in a public static field. ShowAlarm closes any earlier
 * instance, can collapse the checkbox, stores the list and shows the window. The Loaded handler
 * then builds the pairs into the layout. The checkbox switches the shared Public.lianCuoAlarm
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using taltanor.CP.app;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// AlarmPlanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmPlanWindow : CSWindow
    {
        public static AlarmPlanWindow _alarmWindow = null;
        private List<AlarmPlanInfo> Apw_list;
        public AlarmPlanWindow()
        {
            InitializeComponent();
        }
      
        /// <summary>
        /// Passing false for checkVisibility collapses the checkbox, so that flag cannot be changed
        /// from this window.
        /// </summary>
        public static AlarmPlanWindow ShowAlarm(List<AlarmPlanInfo> mya,bool checkVisibility=true)
        {
            if (_alarmWindow != null)
            {
                _alarmWindow.Close();
            }

            _alarmWindow = new AlarmPlanWindow();
            if(!checkVisibility)
                _alarmWindow.checkBox_LianCuo_NoAlarm.Visibility = Visibility.Collapsed;

            _alarmWindow.Top = SystemParameters.WorkArea.Height - _alarmWindow.Height;
            _alarmWindow.Left = SystemParameters.WorkArea.Width - _alarmWindow.Width;

            _alarmWindow.InnShowAlarm(mya);
            // The Closed handler clears the static field, so CloseAlarm and the next ShowAlarm
            // skip a window that has already closed.
            _alarmWindow.Closed += _alarmWindow_Closed;
            
            return _alarmWindow;
        }
        public static void CloseAlarm()
        {
            if (_alarmWindow != null)
            {
                _alarmWindow.Close();
            }
        }
        private static void _alarmWindow_Closed(object sender, EventArgs e)
        {
            _alarmWindow = null;
        }
        private void InnShowAlarm(List<AlarmPlanInfo> myaPI)
        {
            // Stored before Show so that the Loaded handler, raised when the window first appears,
            // finds the list.
            Apw_list = myaPI;
            this.Show();
        }
        private void CSWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty list adds nothing; otherwise every pair goes into one horizontal row, so
            // two plans give four TextBlocks: name1, value1, name2, value2.
            if (Apw_list.Count > 0)
            {
                StackPanel sp = new StackPanel();
                sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                foreach (AlarmPlanInfo api in Apw_list )
                {
                   
                    TextBlock tb = new TextBlock();
                    tb.Text = api.Name;
                    TextBlock tb1 = new TextBlock();
                    tb1.Text = api.Value;
                    sp.Children.Add(tb);
                    sp.Children.Add(tb1);
                }
                this.AlarmWpl.Children.Add(sp);
            }
        }

        private void checkBox_LianCuo_NoAlarm_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checking the box sets Public.lianCuoAlarm to false, and unchecking it sets the flag
            // back to true.
            Public.lianCuoAlarm = false;
        }

        private void checkBox_LianCuo_NoAlarm_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Public.lianCuoAlarm = true;
        }
    }
}
