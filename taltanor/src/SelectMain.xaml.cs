/*
 * Main selection window whose shown logic ends the whole process when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// SelectMain.xaml 的交互逻辑
    /// </summary>
    public partial class SelectMain : CSWindow
    {

        bool isXML = false;
        public SelectMain()
        {
            InitializeComponent();


        }
        private void CSWindow_Closed(object sender, EventArgs e)
        {
            // Exit ends every thread, so other open windows close too.
            Environment.Exit(0);
        }
    }
}
