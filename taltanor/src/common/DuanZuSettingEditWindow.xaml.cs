/*
 * Implements a condition control for a broken-group (断组) setting. It keeps the play type, the
 * number group, the positions, the number values and the hit count, with the last three held in
 * text editors, and turns them into a ConditionExpData expression string. The HitCount, Value and
 * Position setters mark the cached expression stale, and Expression rebuilds it through
 * GetExpression only when it is read after such a change. ToXml and LoadXml write and read the
 * fields as attributes of a DuanZuSetting element. The edit button opens DuanZuSettingEditWindow
 * as a modal dialog, and the close button raises OnAskDelete so the subscriber can handle removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using myDataTypeDefi;
using System.Data;

namespace taltanor.common
{
    /// <summary>
    /// 断组条件
    /// </summary>
    public partial class DataGroupPart_DuanZuCondition : UserControl, IGroupCondition
    {
        /// <summary>
        /// 断组xml节点
        /// </summary>
        public const string DUANZUSETTING = "DuanZuSetting";

        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }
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
                // Deletability is not stored in a field; it is read from and written to the close
                // button's visibility.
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
                    // Collapsed, rather than Hidden, also frees the button's layout space.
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
        /// 断组个数
        /// </summary>
        public string HitCount
        {
            get
            {
                return this.TextEditor_HitCount.Text;
            }
            set
            {
                // Assigning the same text does nothing, so the cached expression stays valid.
                if (value == this.TextEditor_HitCount.Text)
                {
                    return;
                }
                // Marks the cached expression stale so that the next read of Expression calls
                // GetExpression again.
                this._needUpdateExpression = true;
                this.TextEditor_HitCount.Text = value;
            }
        }
        /// <summary>
        /// 号码组
        /// </summary>
        public string Value
        {
            get
            {
                return this.TextEditor_Value.Text;
            }
            set
            {
                if (value == this.TextEditor_Value.Text)
                {
                    return;
                }
                // Same staleness rule as HitCount: only a real change invalidates the cache.
                this._needUpdateExpression = true;
                this.TextEditor_Value.Text = value;
            }
        }
        /// <summary>
        /// 限制位置
        /// </summary>
        public string Position
        {
            get
            {
                return this.TextEditor_Position.Text;
            }
            set
            {
                if (value == this.TextEditor_Position.Text)
                {
                    return;
                }
                // A changed position list also changes every 不在 term, so the cache is invalidated
                // here too.
                this._needUpdateExpression = true;
                this.TextEditor_Position.Text = value;
            }
        }
        /// <summary>
        /// 条件表达式
        /// </summary>
        public ConditionExpData Expression
        {
            get
            {
                // The flag starts true, so the first read always builds the expression; later
                // reads reuse _expression until a setter raises the flag again.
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
        string _ConditionTitle;

        /// <summary>
        /// 初始化<see cref="DataGroupPart_DuanZuCondition" />类的新实例。
        /// </summary>
        /// <param name="playType">条件所属的玩法</param>
        /// <param name="numberGroup">条件相关的号码组名称</param>
        public DataGroupPart_DuanZuCondition(LotteryPlayType playType, string numberGroup = "")
        {
            InitializeComponent();
            CurrentPlayType = playType;
            NumberGroup = numberGroup;
            if (numberGroup != null)
            {
                ConditionTitle = numberGroup + "断组设置";
            }
            else
            {
                ConditionTitle = "断组设置";
            }
        }

        /// <summary>
        /// 获取条件表达式
        /// </summary>
        /// <returns>条件表达式</returns>
        private ConditionExpData GetExpression()
        {
            // Empty or whitespace number-group text returns the default ConditionExpData instead
            // of an error result.
            if (string.IsNullOrWhiteSpace(this.Value))
            {
                return default(ConditionExpData);
            }
            try
            {
                List<string> list = new List<string>();
                // Positions are separated by spaces and number values by '-'. Empty entries from
                // repeated separators are dropped, so 'A  B' still gives two positions.
                list = Position.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                List<string> list2 = Value.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // With no position there is nothing to test, so the input is reported as an error
                // with code -1 and a message.
                if (list.Count == 0)
                {
                    return new ConditionExpData(-1, null, "条件输入错误！");
                }
                // Builds 在(相加(并(不在(position,value),...),...),HitCount). For example, Position 'A
                // B', Value '1-2' and HitCount '1' give
                // 在(相加(并(不在(A,1),不在(B,1)),并(不在(A,2),不在(B,2))),1).
                StringBuilder condition = new StringBuilder();
                condition.Append("在(相加(");
                foreach (var item in list2)
                {
                    condition.Append("并(");
                    foreach (var item1 in list)
                    {
                        condition.Append("不在(");
                        condition.Append(item1);
                        condition.Append(",");
                        condition.Append(item);
                        condition.Append("),");
                    }
                    // Removes the trailing comma after the last 不在(...) term before the 并 group is
                    // closed.
                    condition.Remove(condition.Length - 1, 1);
                    condition.Append("),");
                }
                // Removes the comma after the last 并 group before the 相加 call is closed.
                condition.Remove(condition.Length - 1, 1);
                condition.Append("),");
                // HitCount is appended exactly as typed; it is not parsed or checked here.
                condition.Append(HitCount);
                condition.Append(")");
                // Code 1 marks a successfully built expression.
                return new ConditionExpData(1, condition.ToString());
            }
            catch
            {
                // Any exception raised while building is turned into the same -1 error result
                // rather than passed to the caller.
                return new ConditionExpData(-1, null, "条件输入错误！");
            }
        }

        /// <summary>
        /// 显示条件的字段表达式
        /// </summary>
        /// <returns>条件的字段表达式</returns>
        public override string ToString()
        {
            return "位置：" + Position + "    号码组：" + Value + "    断组个数：" + HitCount;
        }

        /// <summary>
        /// 保存为xml节点
        /// </summary>
        /// <returns>xml</returns>
        public XElement ToXml()
        {
            // IsConditionEnabled is always written as True, because its getter returns true.
            return new XElement(DUANZUSETTING, new XAttribute("Position", Position),
                                                new XAttribute("Value", Value),
                                                new XAttribute("HitCount", HitCount),
                                                new XAttribute("NumberGroup", NumberGroup),
                                                new XAttribute("ConditionTitle",ConditionTitle),
                                                new XAttribute("IsConditionEnabled", IsConditionEnabled.ToString())
                                );
        }

        /// <summary>
        /// 加载Xml格式的条件
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void LoadXml(XElement xml)
        {
            // NumberGroup is read first because the Position fallback below looks the group up by
            // this name.
            var numberGroupAttr = xml.Attribute("NumberGroup");
            if (numberGroupAttr != null) this.NumberGroup = numberGroupAttr.Value;

            var positionAttr = xml.Attribute("Position");
            if (positionAttr != null)
            {
                this.Position = positionAttr.Value;
            }
            else
            {   //兼容性处理，大小位
                // The positions are rebuilt from the names of the group's numbers that the current
                // play type uses, joined by single spaces. This matches the format that
                // GetExpression splits.
                var group = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
                var list = new List<LotteryNumberInfo>();
                foreach (var item in group[this.NumberGroup])
                {
                    if (this.CurrentPlayType.NumberIndexs.Contains(item))
                    {
                        list.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[item]);
                    }
                }
                this.Position = list.Select(x => x.Name).ToSplitString(" "); 
            }

            // When the Value, HitCount, title or enabled attribute is missing, the current value
            // is left unchanged.
            var valueAttr = xml.Attribute("Value");
            if (valueAttr != null)
            {
                this.Value = valueAttr.Value;
            }

            var hitCountAttr = xml.Attribute("HitCount");
            if (hitCountAttr != null)
            {
                this.HitCount = hitCountAttr.Value;
            }

            var titleattr = xml.Attribute("ConditionTitle");
            if (titleattr != null)
            {
                ConditionTitle = titleattr.Value;
            }
            var isConditionEnabledAttr = xml.Attribute("IsConditionEnabled");
            if (isConditionEnabledAttr != null)
            {
                // Convert.ToBoolean accepts 'True' or 'False' without regard to case and throws
                // FormatException for any other text.
                IsConditionEnabled = Convert.ToBoolean(isConditionEnabledAttr.Value);
            }
        }

        /// <summary>
        /// Handles the Click event of the CloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            // Only signals the request; whether and how the condition is removed is up to the
            // subscriber.
            if (OnAskDelete != null)
            {
                OnAskDelete(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles the Click event of the EditButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            // Collects the number infos of the group that belong to the current play type, the
            // same selection that LoadXml uses for its Position fallback.
            var groups = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            var list = new List<LotteryNumberInfo>();
            foreach (var item in groups[this.NumberGroup])
            {
                if (this.CurrentPlayType.NumberIndexs.Contains(item))
                {
                    list.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[item]);
                }
            }
            // The editor receives the smallest MinValue and the largest MaxValue over those
            // numbers, plus this control. The list must not be empty, because Min and Max throw on
            // an empty sequence.
            Window win = new DuanZuSettingEditWindow(CurrentPlayType, list.Min(x => x.MinValue), list.Max(x => x.MaxValue), this.NumberGroup, this);
            win.Title = NumberGroup + "断组设置";
            // Setting Owner together with CenterOwner centres the dialog over the window that
            // hosts this control. ShowDialog blocks until the dialog closes.
            win.Owner = Window.GetWindow(this);
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ShowDialog();
        }
    }
}
