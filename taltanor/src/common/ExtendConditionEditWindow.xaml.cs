/*
 * Implements a free-form extended condition control: its expression is the text typed into the
 * value editor, optionally negated by a checkbox. The TextChanged, Checked and Unchecked handlers
 * mark the cached expression stale, and Expression builds a ConditionExpData from Value and TheNot
 * when that flag is set. ToXml and LoadXml store the title, value, dependency norm names, enabled
 * flag and negation as attributes of an Extend_Condition element. Editing goes through
 * ExtendConditionEditWindow shown as a modal dialog, and the close button raises OnAskDelete for
 * the owner to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using myDataTypeDefi;
using System.Windows.Documents;

namespace taltanor.common
{
    /// <summary>
    /// 扩展条件
    /// </summary>
    public partial class DataGroupPart_ExtendCondition : UserControl, IGroupCondition
    {
        /// <summary>
        /// 扩展条件
        /// </summary>
        public const string EXTEND_CONDITION = "Extend_Condition";

        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this <see cref="DataGroupPart_ExtendCondition" /> can edit.
        /// </summary>
        /// <value><c>true</c> if this instance can edit; otherwise, <c>false</c>.</value>
        public bool CanConditionEdit
        {
            // Editability exists only as the edit button's visibility; setting it to false
            // collapses the button.
            get { return this.EditButton.Visibility == Visibility.Visible; }
            set { if (value) { this.EditButton.Visibility = Visibility.Visible; } else { this.EditButton.Visibility = Visibility.Collapsed; } }
        }
        /// <summary>
        /// 条件是否可以被删除
        /// </summary>
        public bool CanConditionDelete
        {
            get
            {
                return CloseButton.Visibility == Visibility.Visible;
            }
            set
            {
                if (value)
                {
                    CloseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    CloseButton.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 条件标题
        /// </summary>
        public string ConditionTitle { get { return _ConditionTitle; } set { _ConditionTitle = value; } }
        /// <summary>
        /// 条件是否可用
        /// </summary>
        public bool IsConditionEnabled
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        /// <summary>
        /// 非
        /// </summary>
        public bool TheNot
        {
            get
            {
                // IsChecked is a nullable bool, and .Value throws if the checkbox is in the
                // indeterminate state, so the checkbox must stay two-state.
                return CheckBox_TheNot.IsChecked.Value;
            }
            set
            {
                CheckBox_TheNot.IsChecked = value;
            }
        }
        /// <summary>
        /// 条件值
        /// </summary>
        public string Value
        {
            get
            {
                return this.TextEditor_Value.Text;
            }
            set
            {
                // Equal text is skipped. Unlike the broken-group condition, this setter does not
                // raise the stale flag itself; TextEditor_Value_TextChanged_1 does that.
                if (value == this.TextEditor_Value.Text)
                {
                    return;
                }
                this.TextEditor_Value.Text = value;
            }
        }
        /// <summary>
        /// 条件表达式
        /// </summary>
        public ConditionExpData Expression
        {
            get
            {
                if (_needUpdateExpression)
                {
                    // Whitespace-only text gives the default ConditionExpData.
                    if (string.IsNullOrWhiteSpace(this.Value))
                    {
                        _expression = default(ConditionExpData);
                    }
                    else
                    {
                        // Negation wraps the whole text: Value 'X' with TheNot checked becomes
                        // 不(X), and unchecked it is used as typed. Both cases use code 1.
                        if (!this.TheNot)
                        {
                            _expression = new ConditionExpData(1, this.Value);
                        }
                        else
                        {
                            _expression = new ConditionExpData(1, "不(" + this.Value + ")");
                        }
                    }
                }
                return _expression;
            }
        }
        /// <summary>
        /// 请求删除条件
        /// </summary>
        public event EventHandler OnAskDelete;
        /// <summary>
        /// 依赖的规则名称
        /// </summary>
        /// <value>The dependency norm names.</value>
        public List<string> DependencyNormNames { get; set; }

        /// <summary>
        /// 为真时需重新计算表达式
        /// </summary>
        bool _needUpdateExpression = true;
        /// <summary>
        /// 条件表达式
        /// </summary>
        ConditionExpData _expression;
        string _ConditionTitle;

        /// <summary>
        /// 初始化一个新的扩展条件
        /// </summary>
        /// <param name="playType">条件相关的玩法</param>
        public DataGroupPart_ExtendCondition(LotteryPlayType playType)
        {
            InitializeComponent();
            CurrentPlayType = playType;
        }

        /// <summary>
        /// 显示条件的字段表达式
        /// </summary>
        /// <returns>条件的字段表达式</returns>
        public override string ToString()
        {
            // The display text is only the title, not a field summary like the one the
            // broken-group condition shows.
            return ConditionTitle;
        }

        /// <summary>
        /// 保存为xml节点
        /// </summary>
        /// <returns>xml</returns>
        public XElement ToXml()
        {
            // Dependency names are joined with commas, which matches the comma split in LoadXml.
            return new XElement(EXTEND_CONDITION, new XAttribute("ConditionTitle", ConditionTitle), new XAttribute("Value", this.Value), new XAttribute("DependencyNormNames", DependencyNormNames.ToSplitString(",")),
                new XAttribute("IsConditionEnabled", IsConditionEnabled.ToString()), new XAttribute("TheNot", TheNot.ToString()));
        }

        /// <summary>
        /// 加载Xml格式的条件
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void LoadXml(XElement xml)
        {
            var titleAttr = xml.Attribute("ConditionTitle");
            // Falls back to a Name attribute when ConditionTitle is absent. If neither attribute
            // exists, reading .Value throws.
            if (titleAttr == null)
            {
                titleAttr=xml.Attribute("Name");
            }
            ConditionTitle = titleAttr.Value;
            // Value and DependencyNormNames are required attributes; if either is missing, a
            // NullReferenceException is thrown.
            Value = xml.Attribute("Value").Value;
            // Empty entries are dropped, so an empty attribute gives an empty list rather than a
            // single blank name.
            DependencyNormNames = xml.Attribute("DependencyNormNames").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var isConditionEnabledAttr = xml.Attribute("IsConditionEnabled");
            if (isConditionEnabledAttr != null)
            {
                IsConditionEnabled = Convert.ToBoolean(isConditionEnabledAttr.Value);
            }
            var theNotAttr = xml.Attribute("TheNot");
            if (theNotAttr != null)
            {
                TheNot = Convert.ToBoolean(theNotAttr.Value);
            }
        }

        /// <summary>
        /// 编辑条件表达式
        /// </summary>
        public void EditCode()
        {
            // Hands this control to the editor, with null as the third argument. ShowDialog blocks
            // until the window closes.
            Window win = new ExtendConditionEditWindow(this.CurrentPlayType, this, null);
            win.Owner = Window.GetWindow(this);
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ShowDialog();
        }

        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            EditCode();
        }

        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            if (OnAskDelete != null)
            {
                OnAskDelete(this, new EventArgs());
            }
        }

        private void TextEditor_Value_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Any text change that reaches this handler, including changes made by the Value
            // setter or LoadXml, marks the expression for rebuilding.
            this._needUpdateExpression = true;
        }

        private void CheckBox_TheNot_Checked_1(object sender, RoutedEventArgs e)
        {
            // Toggling negation in either direction changes the expression, so both the Checked
            // and the Unchecked handler mark it stale.
            this._needUpdateExpression = true;
        }

        private void CheckBox_TheNot_Unchecked_1(object sender, RoutedEventArgs e)
        {
            this._needUpdateExpression = true;
        }
    }
}
