/*
 * Builds a cached condition expression from two rows of toggle buttons in a WPF user control tied
 * to a LotteryDataNorm. Value and Position read the captions of the checked buttons in valuePanel
 * and tiaojianPanel as comma lists. ToggleButtonSha chooses include or exclude. GetExpression
 * combines these into a nested 在 expression over either 取模/相加 or 跨度 of the positions, chosen by
 * the norm's name. Expression is rebuilt only when _needUpdateExpression is set, which the click
 * handlers, setters and Reset all do, so any new way of changing the buttons must set it too.
 */
#pragma warning disable 1591

namespace taltanor.common {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Xml.Linq;
    using taltanor.CP.core;
    using taltanor.CP.app;
    using System.Text;
    
    
    /// <summary>
    /// DataGroup_NormNumZongheConfition
    /// </summary>
    public partial class DataGroup_NormNumZongheConfition : System.Windows.Controls.UserControl, taltanor.CP.core.IGroupCondition {
        

        public static Dictionary<int, string> GroupLuoJiMap { get; private set; }

        /// <summary>
        /// Starts true so the first read of Expression builds it; any change that can alter the
        /// result must set it back to true, or Expression keeps returning the old cached value.
        /// </summary>
        private bool _needUpdateExpression = true;
        /// <summary>
        /// Default group logic value of 1, stored and returned as is and written to the XML by
        /// ToXml.
        /// </summary>
        private int _groupLuoJi = 1;

        public DataGroup_NormNumZongheConfition(LotteryDataNorm norm, ConditionPresentType presentType = ConditionPresentType.Auto) {
            this.Norm = norm;
            this.InitializeComponent();
        }

        public string ConditionTitle {
            get {
                if (this.Norm == null)
                    return null;
                return this.Norm.Name;
            }
        }

        public LotteryDataNorm Norm { get; private set; }

        public ConditionExpData _expression { get; set; }

        public bool IsConditionEnabled {
            get {
                return true;
            }
            set {
            }
        }

        /// <summary>
        /// Lazy cache: GetExpression runs only when the flag is set, and its result is reused until
        /// a click, setter or Reset marks it stale.
        /// </summary>
        public ConditionExpData Expression {
            get {
                if (this._needUpdateExpression) {
                    this._expression = this.GetExpression();
                    this._needUpdateExpression = false;
                }
                return this._expression;
            }
        }

        public event EventHandler OnAskDelete;

        /// <summary>
        /// Reads ToggleButtonSha directly; IsChecked.Value throws if the button is ever left
        /// indeterminate. The setter ignores its value and only marks the cached expression stale.
        /// </summary>
        public ConditionType ExpressionType {
            get {
                if (this.ToggleButtonSha.IsChecked.Value)
                    return ConditionType.Exclude;
                return ConditionType.Include;
            }
            set {
                this._needUpdateExpression = true;
            }
        }

        /// <summary>
        /// Joins the captions of the checked buttons in valuePanel in child order, so checked 3 and
        /// 5 give "3,5"; none checked gives an empty string. Every child must be a ToggleButton, or
        /// the cast throws.
        /// </summary>
        public string Value {
            get {
                StringBuilder value = new StringBuilder();
                foreach (var c in this.valuePanel.Children) {
                    ToggleButton key = (ToggleButton)c;

                    if (key.IsChecked == true) {
                        value.Append(key.Content.ToString());
                        value.Append(",");
                    }
                }
                return value.ToString().Trim(',');

            }
            set {
                this._needUpdateExpression = true;

            }
        }

        /// <summary>
        /// Read the same way as Value, but over tiaojianPanel, giving the selected positions.
        /// </summary>
        public string Position {
            get {
                StringBuilder sb = new StringBuilder();
                foreach (var c in this.tiaojianPanel.Children) {
                    ToggleButton key = (ToggleButton)c;

                    if (key.IsChecked == true) {
                        sb.Append(key.Content.ToString());
                        sb.Append(",");
                    }
                }
                return sb.ToString().Trim(',');

            }
            set {
                this._needUpdateExpression = true;

            }
        }

        /// <summary>
        /// With positions "1,2" and values "3,5", a norm whose name contains 和尾 yields
        /// 在(取模(相加(1,2),10),3,5) and any other norm yields 在(跨度(1,2),3,5); exclude wraps either one
        /// in 不(...). An empty Value gives an empty ConditionExpData, while empty positions are not
        /// checked.
        /// </summary>
        private ConditionExpData GetExpression() {
            if (string.IsNullOrWhiteSpace(this.Value))
                return new ConditionExpData();
            StringBuilder str = new StringBuilder();
            if (this.ExpressionType == ConditionType.Exclude)
                str.Append("不(");

            str.Append("在(");
            if (this.Norm.Name.Contains("和尾")) {
                str.Append("取模(");
                str.Append("相加(");
            }
            else {
                str.Append("跨度(");
            }


            str.Append(this.Position);
            str.Append("),");

            if (this.Norm.Name.Contains("和尾")) {
                str.Append("10),");
            }

            str.Append(this.Value);
            str.Append("),");
            // Drops the comma written after the final closing parenthesis.
            str.Remove(str.Length - 1, 1);
            if (this.ExpressionType == ConditionType.Exclude)
                str.Append(")");
            return new ConditionExpData(1, str.ToString(), null);
        }

        public void LoadXml(XElement config) {
        }

        public int GroupLuoJi {
            get {
                return this._groupLuoJi;
            }
            set {
                this._groupLuoJi = value;
            }
        }

        /// <summary>
        /// ConditionTitle is null when Norm is null, and XAttribute rejects a null value, so this
        /// needs a Norm.
        /// </summary>
        public XElement ToXml() {
            return new XElement("NormGroupCondition",
                  new XAttribute("ConditionTitle", this.ConditionTitle)
                , new XAttribute("IsConditionEnabled", this.IsConditionEnabled.ToString())
                // 逻辑
                , new XAttribute("GroupLuoJi", this.GroupLuoJi)
            );
        }

        private void ToggleButtonSha_Click(object sender, RoutedEventArgs e) {
            this._needUpdateExpression = true;
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e) {
            this._needUpdateExpression = true;
        }

        /// <summary>
        /// Unchecks every button in both panels, so Value becomes empty and the next Expression is
        /// an empty ConditionExpData.
        /// </summary>
        public void Reset() {
            foreach (var c in this.tiaojianPanel.Children) {
                ToggleButton key = (ToggleButton)c;
                key.IsChecked = false;
            }
            foreach (var c in this.valuePanel.Children) {
                ToggleButton key = (ToggleButton)c;
                key.IsChecked = false;
            }
            this._needUpdateExpression = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            this.Reset();
        }
    }
}

#pragma warning restore 1591
