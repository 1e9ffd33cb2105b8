/*
 * A settings dialog that copies sound, auto-update, split-text and theme-colour values from the
 * current client into its controls on construction. It writes them back only when OK is pressed
 * while the service state is non-negative. Closing is cancelled and the window is hidden, so one
 * instance can be shown repeatedly. Picking a theme colour stores it immediately and offers a full
 * restart.
 */
using taltanor.CP.app;
using taltanor.myThemes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ColorDialog = System.Windows.Forms.ColorDialog;

namespace taltanor
{
    public partial class SysSettingWindow : CSWindow
    {
        /// <summary>
        /// Stored from the constructor argument, but nothing shown here reads it.
        /// </summary>
        private int _settingType;
        public SysSettingWindow(int settingType)
            : this()
        {
            this._settingType = settingType;
            // The parameterless constructor has already run InitializeComponent and filled the
            // controls before this handler is attached.
            this.Loaded += SysSettingWindow_Loaded;
        }

        public SysSettingWindow()
        {
            InitializeComponent();

            this.CheckBox_EnableSoundTip.IsChecked = CoreApp.Current.EnableSoundTip;
            this.CheckBox_AutoUpdateData.IsChecked = CoreApp.CurApp.CurClient.AutoUpdateData;
            this.TextEditor_Split4.Text = CoreApp.CurApp.CurClient.ZhiXuanSplit;
            if (!CoreApp.CurApp.ExtendProperties.AllowSetThemeColor)
            {
                // When theme colour changes are not allowed, both the label and its clickable
                // border are collapsed.
                this.TextBlock_SetThemeColor.Visibility = this.Border_SetThemeColor.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close keeps this instance alive so it can be shown again with its
            // controls intact.
            e.Cancel = true;
            this.Hide();
        }

        void SysSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
        
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // A negative service state rejects the dialog without saving any of the edited values.
            if (CoreApp.CurApp.CurClient.ServiceState < 0)
            {
                this.DialogResult = false;
                return;
            }

            // Reading IsChecked.Value requires each checkbox to be in a checked or unchecked
            // state, not null.
            CoreApp.Current.EnableSoundTip = CheckBox_EnableSoundTip.IsChecked.Value;
            CoreApp.CurApp.CurClient.AutoUpdateData = CheckBox_AutoUpdateData.IsChecked.Value;
            CoreApp.CurApp.CurClient.ZhiXuanSplit = TextEditor_Split4.Text;

            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Border_SetThemeColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CoreApp.CurApp.CurClient.ServiceState < 0)
            {
                return;
            }
            
            ColorDialog m_ColorDialog = new ColorDialog();
            if (m_ColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The colour is stored as "#AARRGGBB" with two uppercase hex digits per channel.
                // For example, opaque red becomes "#FFFF0000".
                CoreApp.CurApp.CurClient.ThemeColor = "#" + m_ColorDialog.Color.A.ToString("X2") + m_ColorDialog.Color.R.ToString("X2") + m_ColorDialog.Color.G.ToString("X2") + m_ColorDialog.Color.B.ToString("X2");
                StyleService.GetColor(CoreApp.CurApp.CurClient.ThemeColor);
                
                // The new theme colour applies only after a restart. Answering Yes logs off and
                // restarts the program as the main window's ReStart does.
                if (CSMessageBox.Show("软件重启之后，新设置的主题颜色才能生效。是否立即重启软件？", "信息提示", this, CSMesType.Question, CSMesButtons.YesNo) == CSMesResult.Yes)
                {
                    CoreApp.Current.Logoff();
                    System.Windows.Forms.Application.ExitThread();
                    System.Windows.Forms.Application.Exit();
                    System.Windows.Forms.Application.Restart();
                    // Kill ends this process at once, after Restart has launched the new instance.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
        }

        private void Button_AlarmSetting_Click_1(object sender, RoutedEventArgs e)
        {
            AlarmSettingWindow.ShowAlarmSettingWindow();
        }
    }
}
