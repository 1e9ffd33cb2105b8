/*
 * Lets the user set a refresh cycle and copy plan text. The refresh button passes the cycle
 * field's raw text to a callback that the window's owner sets, and the copy button puts the
 * editor's text on the system clipboard.
 */
using taltanor.myThemes;
using System.Windows.Controls;
using System.Windows;

namespace taltanor
{
    /// <summary>
    /// 实施计划和生效情况窗口
    /// </summary>
    public partial class PlanInterfaceView : CSWindow
    {
        /// <summary>
        /// If this is left null, the refresh button does nothing.
        /// </summary>
        public System.Action<string> RefushData;//刷新数据回调函数
        public PlanInterfaceView()
        {
            InitializeComponent();
            NumericUpDown_PlanCycle.Text = "5";//默认5s刷新一次
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (RefushData!=null)
            {
                // The text is passed as entered, without being parsed.
                RefushData(NumericUpDown_PlanCycle.Text);
            }
        }

        //复制到剪贴板
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (TextEditor_PlanData.Text != null)
            {
              
                try
                {
                    // The true flag keeps the data on the clipboard after the app exits. The call
                    // tries 3 times, 100 ms apart, and any final failure is silently ignored.
                    System.Windows.Forms.Clipboard.SetDataObject(TextEditor_PlanData.Text, true, 3, 100);//将操作系统的剪贴板更改为所选的数据。
                }
                catch (System.Exception e2)
                {
                }
            }
        }
    }
}
