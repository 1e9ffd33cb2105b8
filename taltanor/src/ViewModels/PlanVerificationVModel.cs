/*
 * Opens the bonus/rebate settings dialog from a command. Each run builds a fresh BonusSettingsView
 * but reuses one BonusSettingsVModel, which is created only on the first run, so values held in it
 * survive between openings. The modal dialog is bracketed by "ShowWindow" and "CloseWindow"
 * messenger notifications.
 */
using taltanor.Models;
using System.Windows;

namespace taltanor.ViewModels
{
    public class PlanVerificationVModel : ModelBase
    {
        #region 属性
        //定制奖金/返点 窗口
        private BonusSettingsView bonusSettingsView;
        private BonusSettingsVModel bonusSettingsVModel;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PlanVerificationVModel()
        { 
        }
        #endregion
        #region 公共属性
        public BonusSettingsView BonusSettingsView
        {
            get { return bonusSettingsView; }
            set { bonusSettingsView = value; }
        }
        /// <summary>
        /// 定制奖金返点VModel
        /// </summary>
        public BonusSettingsVModel BonusSettingsVModel
        {
            get { return bonusSettingsVModel; }
            set { bonusSettingsVModel = value; }
        }
        #endregion
        #region BonusSettingsCommand
        /// <summary>
        /// BonusSettingsCommand未初始化
        /// </summary>
        public RelayCommand BonusSettingsCommand
        {
            get
            {
                // Created lazily on first read with the parameterless RelayCommand constructor, so
                // any command parameter is dropped.
                return _BonusSettingsCommand
                    ?? (_BonusSettingsCommand = new RelayCommand(OnBonusSettingsCommand));
            }
            set
            {
                _BonusSettingsCommand = value;
            }
        }

        private RelayCommand _BonusSettingsCommand;

        /// <summary>
        /// BonusSettingsCommand执行命令
        /// </summary>
        private void OnBonusSettingsCommand()
        {
            bonusSettingsView = new BonusSettingsView();
            if (bonusSettingsVModel == null)
            {
                this.BonusSettingsVModel = new BonusSettingsVModel();                
            }
            Messenger.Messenger.Messengers.Notify("ShowWindow");
            // Assigned before ShowDialog because ShowDialog blocks until the window closes; the
            // view model closes the dialog by calling this delegate.
            this.BonusSettingsVModel.closeAction = bonusSettingsView.Close;
            this.bonusSettingsView.DataContext = this.BonusSettingsVModel;
            // Owner is whichever window is main at this moment; once SelectMainVModel has opened a
            // lottery, that is the lottery window.
            this.bonusSettingsView.Owner = Application.Current.MainWindow;
            this.bonusSettingsView.ShowDialog();
            // Runs only after the modal dialog has closed, pairing with the notification above.
            Messenger.Messenger.Messengers.Notify("CloseWindow");
        }
        #endregion 
    }
}
