/*
 * A WPF dialog lets the user choose two separator strings and whether time is included, and
 * persists each choice under the "DataFormatWindow" node of the current client's lottery settings.
 * Each property loads its stored value on first read (defaults tab, space and false) and writes
 * back only when the value changes. The constructor shows the stored values on the controls before
 * attaching its change handlers. OK and Cancel only set DialogResult, so choices are already saved
 * as each control changes.
 */
namespace taltanor {
    using System.Windows;
    using System.Windows.Controls;
    using taltanor.CP.core;
    using taltanor.CP.app;

    public partial class DataFormatWindow : taltanor.myThemes.CSWindow {

        private const string SETTINGNODE="DataFormatWindow";

        private string _split1;
        public string Split1 {
            get {
                // A null cache triggers the settings read, so later reads reuse the field; the
                // default here is a tab.
                return _split1 ?? (_split1=CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<string>("Split1","\t",SETTINGNODE));
            }
            private set {
                // Skips the settings write when the new value equals the cached one.
                if(_split1==value) {
                    return;
                }
                _split1=value;
                CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Split1",value,SETTINGNODE);
            }
        }
        private string _split2;
        public string Split2 {
            get {
                return _split2 ?? (_split2=CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue<string>("Split2"," ",SETTINGNODE));
            }
            private set {
                if(_split2==value) {
                    return;
                }
                _split2=value;
                CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("Split2",value,SETTINGNODE);
            }
        }

        /// <summary>
        /// Nullable so that null means the value has not been loaded yet.
        /// </summary>
        private bool? _containTime;

        public bool ContainTime {
            get {
                return _containTime ?? (_containTime=CoreApp.CurApp.CurClient.UserLotterySettings.GetAttributeValue("ContainTime",false,SETTINGNODE)).Value;
            }
            private set {
                if(_containTime==value) {
                    return;
                }
                _containTime=value;
                // Stored as text through ToString, giving "True" or "False".
                CoreApp.CurApp.CurClient.UserLotterySettings.SetAttributeValue("ContainTime",value.ToString(),SETTINGNODE);

            }

        }

        public DataFormatWindow() {
            InitializeComponent();

            // Any stored value other than a single space selects Tab on screen, while Split1 keeps
            // that stored value until a button is clicked.
            switch(Split1) {
                case " ":
                    RadioButton_S1_Space.IsChecked=true;
                    break;
                default:
                    RadioButton_S1_Tab.IsChecked=true;
                    break;
            }
            // A stored value such as ";" falls to the default and shows Space checked.
            switch(Split2) {
                case "":
                    RadioButton_S2_Empty.IsChecked=true;
                    break;
                case ",":
                    RadioButton_S2_Douhao.IsChecked=true;
                    break;
                default:
                    RadioButton_S2_Space.IsChecked=true;
                    break;
            }

            CheckBox_ContainTime.IsChecked=ContainTime;
            // Attached after the initial IsChecked assignments, so setting those does not run
            // these handlers and rewrite the settings.
            this.RadioButton_S1_Space.Checked+=new RoutedEventHandler(RadioButton_S1_Space_Checked);
            this.RadioButton_S1_Tab.Checked+=new RoutedEventHandler(RadioButton_S1_Tab_Checked);
            this.RadioButton_S2_Space.Checked+=new RoutedEventHandler(RadioButton_S2_Space_Checked);
            this.RadioButton_S2_Douhao.Checked+=new RoutedEventHandler(RadioButton_S2_Douhao_Checked);
            this.RadioButton_S2_Empty.Checked+=new RoutedEventHandler(RadioButton_S2_Empty_Checked);
            this.CheckBox_ContainTime.Checked+=new RoutedEventHandler(CheckBox_ContainTime_Checked);
            this.CheckBox_ContainTime.Unchecked+=new RoutedEventHandler(CheckBox_ContainTime_Unchecked);
        }
        // Widget Event Handler

        private void RadioButton_S2_Empty_Checked(object sender,RoutedEventArgs e) {
            Split2="";
        }

        private void RadioButton_S2_Douhao_Checked(object sender,RoutedEventArgs e) {
            Split2=",";
        }

        private void RadioButton_S2_Space_Checked(object sender,RoutedEventArgs e) {
            Split2=" ";
        }

        private void RadioButton_S1_Tab_Checked(object sender,RoutedEventArgs e) {
            Split1="\t";
        }

        private void RadioButton_S1_Space_Checked(object sender,RoutedEventArgs e) {
            Split1=" ";
        }

        private void CheckBox_ContainTime_Unchecked(object sender,RoutedEventArgs e) {
            ContainTime=false;
        }

        private void CheckBox_ContainTime_Checked(object sender,RoutedEventArgs e) {
            ContainTime=true;
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog; Cancel does not undo choices
        /// already saved by the handlers.
        /// </summary>
        private void Button_OK_Click(object sender,RoutedEventArgs e) {
            this.DialogResult=true;
        }

        private void Button_Cancel_Click(object sender,RoutedEventArgs e) {
            this.DialogResult=false;
        }


    }
}
