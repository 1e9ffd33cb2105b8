#pragma warning disable 1591

namespace taltanor.common {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Xml.Linq;
    using taltanor.CP.core;
    using taltanor.CP.app;
    using myDataTypeDefi;
    using myThemes;
    using System.Text;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// DataGroup_NormNumZongheConfition
    /// </summary>
    public class DataGroup_NormNumZongheConfition : System.Windows.Controls.UserControl, taltanor.CP.core.IGroupCondition, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 649
        internal System.Windows.Controls.Border topborder;
        
        internal System.Windows.Controls.TextBlock PiPeiName;
        
        internal System.Windows.Controls.Border topborder2;
        
        internal System.Windows.Controls.Primitives.ToggleButton ToggleButtonSha;
        
        internal System.Windows.Controls.WrapPanel tiaojianPanel;
        
        internal System.Windows.Controls.Primitives.ToggleButton wanwei;
        
        internal System.Windows.Controls.WrapPanel valuePanel;
        
        internal taltanor.myThemes.ImageButton CloseButton;

        #pragma warning restore 649
        private bool _contentLoaded;

        public static Dictionary<int, string> GroupLuoJiMap { get; private set; }

        private bool _needUpdateExpression = true;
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
            str.Remove(str.Length - 1, 1);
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

        public void Reset() {
            foreach (var c in this.tiaojianPanel.Children) {
                ToggleButton key = (ToggleButton)c;
                key.IsChecked = false;
            }
            foreach (var c in this.valuePanel.Children) {
                ToggleButton key = (ToggleButton)c;
                key.IsChecked = false;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            this.Reset();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/taltanor;component/common/datagroup_normnumzongheconfition.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.topborder = ((System.Windows.Controls.Border)(target));
            return;
            case 2:
            this.PiPeiName = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.topborder2 = ((System.Windows.Controls.Border)(target));
            return;
            case 4:
            this.ToggleButtonSha = ((System.Windows.Controls.Primitives.ToggleButton)(target));
            
            #line 201 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            this.ToggleButtonSha.Click += new System.Windows.RoutedEventHandler(this.ToggleButtonSha_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.tiaojianPanel = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 6:
            this.wanwei = ((System.Windows.Controls.Primitives.ToggleButton)(target));
            
            #line 216 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            this.wanwei.Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 238 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            
            #line 247 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            
            #line 256 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            
            #line 265 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.valuePanel = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 12:
            
            #line 300 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            
            #line 308 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 14:
            
            #line 316 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 15:
            
            #line 324 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            
            #line 332 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 17:
            
            #line 340 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 18:
            
            #line 348 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 19:
            
            #line 356 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 20:
            
            #line 364 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 21:
            
            #line 372 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            ((System.Windows.Controls.Primitives.ToggleButton)(target)).Click += new System.Windows.RoutedEventHandler(this.ToggleButton_Click);
            
            #line default
            #line hidden
            return;
            case 22:
            this.CloseButton = ((taltanor.myThemes.ImageButton)(target));
            
            #line 377 "..\..\..\common\DataGroup_NormNumZongheConfition.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.CloseButton_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
