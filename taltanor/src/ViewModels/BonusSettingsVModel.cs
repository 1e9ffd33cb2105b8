/*
 * Backs a bonus settings window. On construction it pulls the bonus entries from the current
 * client's NormManager into a bindable collection. The save command writes each entry back through
 * that same manager and then closes. Closing, from either command, goes through closeAction; while
 * that field is null, neither command closes anything.
 */
namespace taltanor.ViewModels
{
    using taltanor.CP.app;
    using taltanor.CP.core;
    using taltanor.Models;
    using System;
    using System.Collections.ObjectModel;

    public class BonusSettingsVModel : ModelBase
    {
        /// <summary>
        /// The hosting view assigns this; the view model has no other way to close its window.
        /// </summary>
        public Action closeAction;
        private ObservableCollection<BonuModel> bonuModels;
        private RelayCommand closeWindow;
        private RelayCommand saveCommand;

        public BonusSettingsVModel()
        {
            this.LoadData();
        }

        private void LoadData()
        {
            this.BonuModels = new ObservableCollection<BonuModel>(CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.GetBonus());
        }

        private void OnCloseWindow()
        {
            if (this.closeAction != null)
            {
                this.closeAction();
            }
        }

        private void OnSaveCommand()
        {
            // Entries are saved one call at a time. If a save call throws, the earlier entries
            // stay saved, the later ones are skipped and closeAction is not reached.
            foreach (BonuModel model in this.BonuModels)
            {
                CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.NormManager.SaveBonus(model);
            }
            if (this.closeAction != null)
            {
                this.closeAction();
            }
        }

        public ObservableCollection<BonuModel> BonuModels
        {
            get
            {
                return this.bonuModels;
            }
            set
            {
                this.bonuModels = value;
                OnPropertyChanged("BonuModels");
            }
        }

        public RelayCommand CloseWindow
        {
            get
            {
                return this.closeWindow ?? (this.closeWindow = new RelayCommand(new Action(this.OnCloseWindow)));
            }
            set
            {
                this.closeWindow = value;
            }
        }

        public RelayCommand SaveCommand
        {
            get
            {
                return this.saveCommand ?? (this.saveCommand = new RelayCommand(new Action(this.OnSaveCommand)));
            }
            set
            {
                this.saveCommand = value;
            }
        }
    }
}
