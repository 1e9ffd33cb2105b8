/*
 * Lists the server messages passed in and stores the newest message time in the settings under the
 * MesWindow node. The OK button only closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using taltanor.CP;
using taltanor.CP.app;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// MesWindow.xaml 的交互逻辑：登录后显示服务器消息
    /// </summary>
    public partial class MesWindow : CSWindow
    {
        public MesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示消息，并把最新的消息时间记入设置（Settings.xml 的 MesWindow 节点），下次登录只在有更新的消息时再显示
        /// </summary>
        public void LoadMesData(List<MesData> mesDatas)
        {
            ListBox_Mes.ItemsSource = mesDatas;
            // Max throws on an empty list, so callers must pass at least one message. The fixed
            // yyyy-MM-dd HH:mm:ss text sorts and compares in time order.
            CoreApp.Current.AppSettings.SetAttributeValue("MesTime", mesDatas.Max(x => x.MesTime).ToString("yyyy-MM-dd HH:mm:ss"), "MesWindow");
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
