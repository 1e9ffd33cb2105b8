/*
 * A WPF control for one output-number condition. The user enters positions, numbers and allowed
 * hit counts, and the control compiles them into a ConditionExpData that counts how many of those
 * positions hold one of the numbers. The expression is cached and rebuilt lazily after any input
 * setter, the number text box or the edit dialog marks it stale. The condition round-trips through
 * an XML element with ToXml and LoadXml, and the close button raises OnAskDelete so the owner can
 * remove the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using taltanor.CP.app;
using taltanor.CP.core;

namespace taltanor.common
{
    /// <summary>
    /// 出号条件
    /// </summary>
    public partial class DataGroupPart_OutputCondition : UserControl, IGroupCondition
    {
        /// <summary>
        /// 出号xml节点
        /// </summary>
        public const string OUTPUTSETTING = "OutputSetting";

        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
        /// <summary>
        /// 条件所绑定的指标（模板条件），为空时为号码组出号
        /// </summary>
        public LotteryDataNorm Norm { get; private set; }
        /// <summary>
        /// 所属号码组
        /// </summary>
        public string NumberGroup { get; set; }
        /// <summary>
        /// 条件是否可以被删除
        /// </summary>
        public bool CanConditionDelete
        {
            get
            {
                // The close button's visibility is the only state behind this flag.
                return CloseButton.Visibility == Visibility.Visible;
            }
            set
            {
                CloseButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 条件标题
        /// </summary>
        public string ConditionTitle
        {
            get { return TextBlock_ConditionName.Text; }
            set { TextBlock_ConditionName.Text = value; }
        }
        /// <summary>
        /// 条件是否可用
        /// </summary>
        public bool IsConditionEnabled { get; set; }
        /// <summary>
        /// 出号位置（空格分隔），为空时为玩法的全部位置
        /// </summary>
        public string Position
        {
            get { return this.TextEditor_Position.Text; }
            set
            {
                // The flag is set before the text changes, so the next read of Expression rebuilds
                // the expression.
                this._needUpdateExpression = true;
                this.TextEditor_Position.Text = value;
            }
        }
        /// <summary>
        /// 出号号码（逗号分隔）
        /// </summary>
        public string Value
        {
            get { return this.TextEditor_Value.Text; }
            set
            {
                this._needUpdateExpression = true;
                this.TextEditor_Value.Text = value;
            }
        }
        /// <summary>
        /// 命中个数（逗号分隔）
        /// </summary>
        public string HitCount
        {
            get { return this.TextEditor_HitCount.Text; }
            set
            {
                this._needUpdateExpression = true;
                this.TextEditor_HitCount.Text = value;
                // The toggle shows kill mode only when the hit count is exactly "0".
                this.ToggleButtonji.IsChecked = value == "0";
            }
        }
        /// <summary>
        /// 条件表达式
        /// </summary>
        public ConditionExpData Expression
        {
            get
            {
                // The expression is rebuilt only when it is read while stale, so several edits in
                // a row cost one rebuild.
                if (_needUpdateExpression)
                {
                    _expression = GetExpression();
                    _needUpdateExpression = false;
                }
                return _expression;
            }
        }

        /// <summary>
        /// 为真时需重新计算表达式
        /// </summary>
        bool _needUpdateExpression = true;
        /// <summary>
        /// 条件表达式
        /// </summary>
        ConditionExpData _expression;
        /// <summary>
        /// 请求删除条件
        /// </summary>
        public event EventHandler OnAskDelete;

        /// <summary>
        /// 初始化<see cref="DataGroupPart_OutputCondition" />类的新实例：标题与默认位置取自号码组。
        /// </summary>
        /// <param name="playType">条件所属的玩法</param>
        /// <param name="numberGroup">条件相关的号码组名称</param>
        public DataGroupPart_OutputCondition(LotteryPlayType playType, string numberGroup)
        {
            InitializeComponent();
            CurrentPlayType = playType;
            NumberGroup = numberGroup;
            IsConditionEnabled = true;
            // A null group gives a title made of the suffix alone.
            ConditionTitle = (numberGroup ?? "") + "出号设置";
            var groups = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            if (!string.IsNullOrEmpty(numberGroup) && groups.ContainsKey(numberGroup))
            {
                // The default positions are the group's indexes that the play type uses, written
                // as names joined by spaces.
                Position = groups[numberGroup].Where(x => playType.NumberIndexs.Contains(x))
                    .Select(x => CoreApp.Current.CurrentLotteryInfo.NumberInfos[x].Name).ToSplitString(" ");
            }
            // Starts in kill mode, which also checks the toggle through the setter.
            HitCount = "0";
        }

        /// <summary>
        /// 初始化绑定指标的模板出号条件：位置为该指标，号码在框内直接输入。
        /// </summary>
        public DataGroupPart_OutputCondition(LotteryPlayType playType, string numberGroup, LotteryDataNorm norm)
            : this(playType, numberGroup)
        {
            Norm = norm;
            ConditionTitle = norm.Name;
            // These replace the group title and the group positions that the chained constructor
            // set.
            Position = norm.Name;
            // Editing is hidden because a norm condition takes its numbers directly in the box.
            EditButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 获取条件表达式：在(相加(在(位置1,号码),在(位置2,号码)...),命中个数)
        /// </summary>
        private ConditionExpData GetExpression()
        {
            if (string.IsNullOrWhiteSpace(this.Value))
            {
                // An empty number box returns default(ConditionExpData) instead of the error
                // result below.
                return default(ConditionExpData);
            }
            if (string.IsNullOrWhiteSpace(this.HitCount))
            {
                // An error carries -1 and a message; a success carries 1 and the expression text.
                return new ConditionExpData(-1, null, "请设置出号个数！");
            }
            List<string> positions = Position.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (positions.Count == 0)
            {
                // With no positions entered, the condition covers every position of the play type.
                positions = CurrentPlayType.NumberIndexs.Select(x => CoreApp.Current.CurrentLotteryInfo.NumberInfos[x].Name).ToList();
            }
            // Separators are normalized; for example, "1，2 3" becomes "1,2,3".
            string values = Value.Split(new char[] { ',', '，', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToSplitString(",");
            StringBuilder condition = new StringBuilder();
            condition.Append("在(相加(");
            // For example, positions "A B" with numbers 1,2 and hit count 0 give
            // 在(相加(在(A,1,2),在(B,1,2)),0).
            condition.Append(positions.Select(x => "在(" + x + "," + values + ")").ToSplitString(","));
            condition.Append("),");
            condition.Append(HitCount);
            condition.Append(")");
            return new ConditionExpData(1, condition.ToString());
        }

        /// <summary>
        /// 显示条件的字段表达式
        /// </summary>
        public override string ToString()
        {
            return "位置：" + Position + "    号码：" + Value + "    出号个数：" + HitCount;
        }

        /// <summary>
        /// 保存为xml节点
        /// </summary>
        public XElement ToXml()
        {
            // XElement ignores null content, so NumberGroup and Norm are written only when they
            // are set.
            return new XElement(OUTPUTSETTING, new XAttribute("Position", Position),
                                               new XAttribute("Value", Value),
                                               new XAttribute("HitCount", HitCount),
                                               NumberGroup == null ? null : new XAttribute("NumberGroup", NumberGroup),
                                               Norm == null ? null : new XAttribute("Norm", Norm.Name),
                                               new XAttribute("ConditionTitle", ConditionTitle ?? ""),
                                               new XAttribute("IsConditionEnabled", IsConditionEnabled.ToString()));
        }

        /// <summary>
        /// 加载Xml格式的条件（缺少的属性保持原值）
        /// </summary>
        public void LoadXml(XElement xml)
        {
            var attr = xml.Attribute("NumberGroup");
            // Each setter marks the expression stale. Missing attributes leave the current values
            // in place.
            if (attr != null) this.NumberGroup = attr.Value;
            attr = xml.Attribute("Position");
            if (attr != null) this.Position = attr.Value;
            attr = xml.Attribute("Value");
            if (attr != null) this.Value = attr.Value;
            attr = xml.Attribute("HitCount");
            if (attr != null) this.HitCount = attr.Value;
            attr = xml.Attribute("ConditionTitle");
            if (attr != null) this.ConditionTitle = attr.Value;
            attr = xml.Attribute("IsConditionEnabled");
            // Convert.ToBoolean throws FormatException on text other than true or false, in any
            // letter case.
            if (attr != null) this.IsConditionEnabled = Convert.ToBoolean(attr.Value);
        }

        /// <summary>
        /// 删除按钮：请求删除条件（模板页清空条件时也以空参数调用）
        /// </summary>
        public void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            // With no subscribers, clicking does nothing.
            if (OnAskDelete != null)
            {
                OnAskDelete(this, new EventArgs());
            }
        }

        /// <summary>
        /// 杀号：选中时号码一个都不出，否则至少出一个
        /// </summary>
        private void ToggleButtonji_Click(object sender, RoutedEventArgs e)
        {
            if (ToggleButtonji.IsChecked == true)
            {
                HitCount = "0";
            }
            else
            {
                int count = Position.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length;
                if (count == 0) count = CurrentPlayType.NumberIndexs.Count;
                // For example, three positions give "1,2,3". With no positions entered, the play
                // type's position count is used.
                HitCount = Enumerable.Range(1, count).ToSplitString(",");
            }
        }

        /// <summary>
        /// 号码直接输入后重新计算表达式
        /// </summary>
        private void TextEditor_Value_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The Value setter also triggers this, which repeats a flag it has already set.
            this._needUpdateExpression = true;
        }

        /// <summary>
        /// 编辑按钮：打开出号设置窗口，在本条件上修改
        /// </summary>
        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            var groups = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            if (string.IsNullOrEmpty(this.NumberGroup) || !groups.ContainsKey(this.NumberGroup))
            {
                // An unknown or empty group falls back to the first group; First throws if there
                // are no groups.
                this.NumberGroup = groups.Keys.First();
            }
            var list = groups[this.NumberGroup].Where(x => this.CurrentPlayType.NumberIndexs.Contains(x))
                .Select(x => CoreApp.Current.CurrentLotteryInfo.NumberInfos[x]).ToList();
            // The range of numbers comes from the chosen positions' minimum and maximum. Passing
            // this makes the dialog edit this control in place.
            Window win = new OutputSettingEditWindow(CurrentPlayType, list.Min(x => x.MinValue), list.Max(x => x.MaxValue), this.NumberGroup, this);
            win.Title = NumberGroup + "出号设置";
            win.Owner = Window.GetWindow(this);
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ShowDialog();
            // The expression is marked stale whether the dialog was confirmed or cancelled.
            this._needUpdateExpression = true;
        }
    }
}
