/*
 * Drives a data group page that shows either a PK10 or a TALTANOR panel, chosen once at
 * construction from Public.fenlei. When a type is chosen, the page swaps a selection area for a
 * content area. The switch command hides the selection area (IsVisibility), shows the content area
 * (ContentIsVisibility) and then passes its command parameter on to SwitchAction, which the
 * hosting view supplies. Every visibility property raises a change notification, so bound elements
 * follow it.
 */
namespace taltanor.ViewModels
{
    using taltanor.CP.app;
    using taltanor.Models;
    using System;
    using System.Windows;

    public class DataGroupPageVModel : ModelBase
    {
        /// <summary>
        /// The content area starts hidden and the selection area starts visible. The switch command
        /// is the only code here that inverts them, and nothing here turns them back.
        /// </summary>
        private Visibility _ContentIsVisibility = Visibility.Collapsed;
        private Visibility _IsVisibility = Visibility.Visible;
        private Visibility _Pk10Visibility = Visibility.Collapsed;
        private Visibility _TALTANORVisibility = Visibility.Visible;
        private RelayCommand _SwitchTypeCommand;
        public Action<object> SwitchAction;

        /// <summary>
        /// Panels start as TALTANOR visible and PK10 collapsed; only a category containing "pk10" in any
        /// case flips them.
        /// </summary>
        public DataGroupPageVModel()
        {
            if (Public.fenlei.ToLower().Contains("pk10"))
            {
                this.Pk10Visibility = Visibility.Visible;
                this.TALTANORVisibility = Visibility.Collapsed;
            }
        }

        private void OnSwitchTypeCommand(object obj)
        {
            // With no SwitchAction attached, the command changes nothing, so the page keeps
            // showing the selection area instead of an empty content area.
            if (this.SwitchAction != null)
            {
                this.IsVisibility = Visibility.Collapsed;
                this.ContentIsVisibility = Visibility.Visible;
                this.SwitchAction(obj);
            }
        }

        public Visibility ContentIsVisibility
        {
            get
            {
                return this._ContentIsVisibility;
            }
            set
            {
                this._ContentIsVisibility = value;
                OnPropertyChanged("ContentIsVisibility");
            }
        }

        public Visibility IsVisibility
        {
            get
            {
                return this._IsVisibility;
            }
            set
            {
                this._IsVisibility = value;
                OnPropertyChanged("IsVisibility");
            }
        }

        public Visibility Pk10Visibility
        {
            get
            {
                return this._Pk10Visibility;
            }
            set
            {
                this._Pk10Visibility = value;
                OnPropertyChanged("Pk10Visibility");
            }
        }

        public Visibility TALTANORVisibility
        {
            get
            {
                return this._TALTANORVisibility;
            }
            set
            {
                this._TALTANORVisibility = value;
                OnPropertyChanged("TALTANORVisibility");
            }
        }

        public RelayCommand SwitchTypeCommand
        {
            get
            {
                return this._SwitchTypeCommand ?? (this._SwitchTypeCommand = new RelayCommand(new Action<object>(this.OnSwitchTypeCommand)));
            }
            set
            {
                this._SwitchTypeCommand = value;
            }
        }
    }
}
