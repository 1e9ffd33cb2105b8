/*
 * Presents one number-range condition for a named group of lottery positions. The user picks
 * numbers either on a grid of toggle buttons or as typed text, and the control turns that pick
 * into a condition expression. Init chooses the mode once, from the present type and the span of
 * values that the group's positions allow, and in grid mode it builds one button per value. The
 * Value property keeps compact text such as 1-3,5 in step with the buttons. Expression rebuilds
 * the expression string from Value whenever edits, toggles or loads have marked it stale. ToXml
 * and LoadXml save and restore the group, the range type and Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.myThemes;
using taltanor.CP.app;
using taltanor.CP.core;

namespace taltanor.common
{
    public partial class DataGroupPart_NumberRange : UserControl, IGroupCondition
    {
        /// <summary>
        /// Root element name that ToXml writes for this condition.
        /// </summary>
        public const string NUMBERRANGE_CONDITION = "NumberRangeItem";
        /// <summary>
        /// Toggle buttons keyed by the number each one stands for. It stays null in text mode, and
        /// the Value setter uses that null to tell the two modes apart.
        /// </summary>
        private Dictionary<int, ToggleButton> _buttons;
        /// <summary>
        /// Lowest and highest values that any position in the group allows under the current play
        /// type, set once by Init. They bound both the buttons and the numbers the Value setter
        /// accepts.
        /// </summary>
        private int _maxDataValue, _minDataValue;
        /// <summary>
        /// Digit width used to zero-pad button labels, so 5 shows as 05 when the width is 2.
        /// </summary>
        private int _numberLen;

        public event EventHandler OnAskDelete;

        /// <summary>
        /// 当前玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }

        /// <summary>
        /// 表示模式
        /// </summary>
        public ConditionPresentType PresentType { get; private set; }        

        public string ConditionTitle
        {
            get { return ""; }
        }

        public string Group { get; private set; }

        public RangeType RangeType { get; private set; }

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
        /// True when buttons have been toggled since TextEditor_Number.Text was last rebuilt; the
        /// Value getter then regenerates the text from the buttons.
        /// </summary>
        private bool _needUpdateValue = false;

        /// <summary>
        /// Compact list of the chosen numbers, held in TextEditor_Number.Text. Commas separate
        /// items and a dash marks a run of three or more consecutive numbers.
        /// </summary>
        public string Value
        {
            get
            {
                // In grid mode the text is rebuilt from the checked buttons in ascending order;
                // tem collects the current run of consecutive numbers, apart from its last member.
                if (_needUpdateValue)
                {
                    _needUpdateValue = false;
                    var sec = from x in _buttons
                              where x.Value.IsChecked == true
                              select x.Key;
                    var list = sec.Select(x => x).OrderBy(x => x).ToList();
                    StringBuilder str = new StringBuilder();
                    List<int> tem = new List<int>();
                    // Trace for 1,2,3,5: 1 and 2 go into tem because each next number is one
                    // higher. At 3 the gap to 5 ends the run, tem holds two items, so 1-3 is
                    // written with a trailing comma. 5 is last with tem empty and is written
                    // alone, giving 1-3,5.
                    for (int i = 0; i < list.Count; i++)
                    {
                        int c1 = list[i];

                        if (i < list.Count - 1)
                        {
                            if (list[i + 1] - c1 != 1)
                            {
                                if (tem.Count == 0)
                                {
                                    str.Append(c1);
                                }
                                else
                                {
                                    if (tem.Count > 1)
                                    {
                                        str.Append(tem[0]).Append("-").Append(c1);
                                    }
                                    else
                                    {
                                        // A run of only two, such as 7 and 8, is written as 7,8
                                        // rather than as a range.
                                        str.Append(tem[0]).Append(",").Append(c1);
                                    }
                                    tem.Clear();
                                }
                                str.Append(",");
                            }
                            else
                            {
                                tem.Add(c1);
                            }
                        }
                        else
                        {
                            // The last number closes any pending run and adds no trailing comma,
                            // so an empty selection yields an empty string.
                            if (tem.Count == 0)
                            {
                                str.Append(c1);
                            }
                            else
                            {
                                if (tem.Count > 1)
                                {
                                    str.Append(tem[0]).Append("-").Append(c1);
                                }
                                else
                                {
                                    str.Append(tem[0]).Append(",").Append(c1);
                                }
                                tem.Clear();
                            }
                        }
                    }
                    TextEditor_Number.Text = str.ToString();
                }
                return TextEditor_Number.Text;
            }
            set
            {
                // In text mode, setting the same text again does nothing and leaves the expression
                // cache untouched; in grid mode the buttons are always resynced.
                if (_buttons == null && TextEditor_Number.Text == value)
                {
                    return;
                }
                TextEditor_Number.Text = value;
                if (_buttons != null)
                {
                    // Checking a button below raises button_Checked, which sets this flag back to
                    // true, so the next read rebuilds the text from the buttons in canonical form.
                    _needUpdateValue = false;
                    // All buttons are cleared first so that the parsed text fully replaces the old
                    // selection.
                    foreach (var item in _buttons.Values)
                    {
                        item.IsChecked = false;
                    }
                    var arr = TextEditor_Number.Text.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var s in arr)
                    {
                        if (s.Contains("-"))
                        {
                            var arr2 = s.Split(new [] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                            var a = Convert.ToInt32(arr2[0]);
                            var b = Convert.ToInt32(arr2[1]);
                            // Single numbers and dash ranges alike are clipped to the group's
                            // bounds; numbers outside them get no button, so they drop out of the
                            // rebuilt text.
                            for (int n = a; n <= b; n++)
                            {
                                if (n >= _minDataValue && n <= _maxDataValue)
                                {
                                    _buttons[n].IsChecked = true;
                                }
                            }
                        }
                        else
                        {
                            var n = Convert.ToInt32(s);
                            if (n >= _minDataValue && n <= _maxDataValue)
                            {
                                _buttons[n].IsChecked = true;
                            }
                        }
                    }
                }
                // Every set marks the expression stale, including loads from XML and results from
                // the edit dialog.
                _needUpdateExpression = true;
            }
        }

        private ConditionExpData _expression;

        /// <summary>
        /// Rebuilt only when a toggle, a text edit or a Value set has marked it stale; otherwise
        /// the cached result is returned.
        /// </summary>
        public ConditionExpData Expression
        {
            get
            {
                if (_needUpdateExpression)
                {
                    _expression = GetExpression();
                    _needUpdateExpression = false;
                }
                return _expression;
            }
        }


        /// <summary>
        /// Starts true so that the first read of Expression builds it.
        /// </summary>
        private bool _needUpdateExpression = true;

        /// <summary>
        /// The settings are stored before Init runs, because Init reads Group, RangeType,
        /// CurrentPlayType and PresentType to label the control and choose its mode.
        /// </summary>
        public DataGroupPart_NumberRange(LotteryPlayType playType, string group, RangeType rangeType, ConditionPresentType presentType = ConditionPresentType.Chart)
        {
            InitializeComponent();
            CurrentPlayType = playType;
            Group = group;
            RangeType = rangeType;
            PresentType = presentType;
            this.Init();
        }


        /// <summary>
        /// 获得表达式
        /// </summary>
        /// <returns></returns>
        private ConditionExpData GetExpression()
        {
            // An empty selection yields the default value, not an error.
            if (string.IsNullOrWhiteSpace(Value))
            {
                return default(ConditionExpData);
            }
            try
            {
                // Reading Value here also brings the text up to date with the buttons in grid
                // mode. Ranges are expanded, so 1-3,5 becomes 1,2,3,5.
                string[] arr = Value.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                List<int> ns = new List<int>();
                foreach (string s in arr)
                {
                    string[] t = s.Split(new [] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (t.Length > 1)
                    {
                        int b = Convert.ToInt32(t[0]);
                        int e = Convert.ToInt32(t[1]);
                        for (int i = b; i <= e; i++)
                        {
                            ns.Add(i);
                        }
                    }
                    else
                    {
                        ns.Add(Convert.ToInt32(t[0]));
                    }
                }

                // Positions of this group that the current play type uses, in group order. Init
                // and EditButton_Click apply the same filter.
                var group = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
                List<LotteryNumberInfo> numbers;
                numbers = new List<LotteryNumberInfo>();
                foreach (var index in group[Group])
                {
                    if (CurrentPlayType.NumberIndexs.Contains(index))
                    {
                        numbers.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index]);
                    }
                }

                StringBuilder str;
                str = new StringBuilder();
                // For types other than DanMa, each position gets one term listing all chosen
                // numbers. TuoDan joins the terms with 或 and other types with 并, and ShaMa
                // prefixes each term with 不. For example, numbers 3 and 5 over A and B as ShaMa
                // give 并(不在(A,3,5),不在(B,3,5)).
                if (RangeType != RangeType.DanMa)
                {
                    if (numbers.Count > 1)
                    {
                        if (RangeType == RangeType.TuoDan)
                        {
                            str.Append("或(");
                        }
                        else
                        {
                            str.Append("并(");
                        }
                    }
                    foreach (var num in numbers)
                    {
                        string name;
                        name = num.Name;
                        if (RangeType == RangeType.ShaMa)
                        {
                            str.Append("不");
                        }
                        str.Append("在(");
                        str.Append(name);
                        str.Append(",");
                        str.Append(ns.ToSplitString(","));
                        str.Append(")");
                        str.Append(",");
                    }
                    // Drops the comma after the last term; the wrapper is only added when there
                    // are two or more terms.
                    str.Remove(str.Length - 1, 1);
                    if (numbers.Count > 1)
                    {
                        str.Append(")");
                    }
                }
                else
                {
                    // Fixed mode builds one "在" term per chosen number over all positions and
                    // joins them with "并". For example, numbers 3 and 5 over A and B give
                    // 并(在(3,A,B),在(5,A,B)).
                    if (ns.Count > 1)
                    {
                        str.Append("并(");
                    }
                    foreach (int n in ns)
                    {
                        str.Append("在(");
                        str.Append(n);
                        str.Append(",");
                        str.Append(numbers.Select(x => x.Name).ToSplitString(","));
                        str.Append(")");
                        str.Append(",");
                    }
                    str.Remove(str.Length - 1, 1);
                    if (ns.Count > 1)
                    {
                        str.Append(")");
                    }
                }
                // Status 1 carries the expression; the catch returns status -1 with a message when
                // a number fails to parse.
                return new ConditionExpData(1, str.ToString(), null);
            }
            catch
            {
                return new ConditionExpData(-1, null, "输入格式错误！");
            }
        }

        private void Init()
        {
            // Title and tooltip follow the range type; any type other than DanMa or TuoDan is
            // shown as an exclusion.
            switch (RangeType)
            {
                case RangeType.DanMa:
                    this.TextBlock_ConditionName.Text = Group + "胆码";
                    this.ToolTip = "选择的号码必出";
                    break;
                case RangeType.TuoDan:

                    this.TextBlock_ConditionName.Text = Group + "拖码";
                    this.ToolTip = "选择的号码至少出一个";
                    break;
                default:
                    this.TextBlock_ConditionName.Text = Group + "排除";
                    this.ToolTip = "选择的号码不会出现";
                    break;
            }

            var group = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            List<LotteryNumberInfo> numbers = new List<LotteryNumberInfo>();
            foreach (var index in group[Group])
            {
                if (CurrentPlayType.NumberIndexs.Contains(index))
                {
                    numbers.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index]);
                }
            }
            _maxDataValue = numbers.Max(x => x.MaxValue);
            _minDataValue = numbers.Min(x => x.MinValue);
            _numberLen = CoreApp.Current.CurrentLotteryInfo.NumberStringLen;
            // Text mode is used when asked for, or in Auto mode when the range holds more than ten
            // values. For example, 1 to 33 gives a span of 32 and text mode, while 0 to 9 gives 9
            // and buttons.
            if (PresentType == ConditionPresentType.Code || (PresentType == ConditionPresentType.Auto && _maxDataValue - _minDataValue > 9))
            {
                // Only text mode listens for edits, and _buttons stays null here; in grid mode the
                // toggle handlers mark the caches stale instead.
                this.TextEditor_Number.TextChanged += TextEditor_Number_TextChanged;
                return;
            }

            // Set so that the first Value read builds the text from the buttons.
            _needUpdateValue = true;
            Grid_Number.Visibility = Visibility.Collapsed;
            Grid_SelectNumber.Visibility = Visibility.Visible;
            _buttons = new Dictionary<int, ToggleButton>(_maxDataValue - _minDataValue + 1);
            for (int i = _minDataValue; i <= _maxDataValue; i++)
            {

                // Labels are zero-padded to the lottery's number width; the menu handlers parse
                // them back to ints.
                ToggleButton b = new ToggleButton()
                {
                    Content = i.ToString("d" + _numberLen)
                };
                b.SetStyleKey("ToggleButton_Select");
                b.Checked += new RoutedEventHandler(button_Checked);
                b.Unchecked += new RoutedEventHandler(button_Unchecked);
                this.WrapPanel_Number.Children.Add(b);
                _buttons.Add(i, b);
            }
        }

        private void TextEditor_Number_TextChanged(object sender, TextChangedEventArgs e)
        {
            _needUpdateExpression = true;
        }

        /// <summary>
        /// Value is read through its getter, so grid selections are written in their compact form.
        /// </summary>
        public XElement ToXml()
        {
            var config = new XElement(NUMBERRANGE_CONDITION);
            config.Add(new XAttribute("Group", Group));
            config.Add(new XAttribute("IsConditionEnabled", IsConditionEnabled));
            config.Add(new XAttribute("RangeType", RangeType));
            config.Add(new XAttribute("Value", Value));

            return config;
        }


        /// <summary>
        /// Group and RangeType are read before Value, but the buttons and bounds stay as Init built
        /// them at construction, so Value is applied against those.
        /// </summary>
        public void LoadXml(XElement config)
        {
            Group = config.Attribute("Group").Value;
            RangeType = (RangeType)Enum.Parse(typeof(RangeType), config.Attribute("RangeType").Value);
            Value = config.Attribute("Value").Value;
            // The enabled attribute is optional; when it is missing, the load leaves the property
            // alone.
            var a = config.Attribute("IsConditionEnabled");
            if (a != null)
            {
                IsConditionEnabled = Convert.ToBoolean(a.Value);
            }
        }

        /// <summary>
        /// 编辑按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // Offers every value from the group's lowest to highest bound, keyed by number and
            // labelled with zero padding, and preselects the current Value.
            Dictionary<int, string> listContent = new Dictionary<int, string>();
            var group = CoreApp.Current.CurrentLotteryInfo.NumberGroups;
            List<LotteryNumberInfo> group2;
            group2 = new List<LotteryNumberInfo>();
            foreach (var index in group[Group])
            {
                if (CurrentPlayType.NumberIndexs.Contains(index))
                {
                    group2.Add(CoreApp.Current.CurrentLotteryInfo.NumberInfos[index]);
                }
            }
            int q = group2.Max(x => x.MaxValue);
            for (int i = group2.Min(x => x.MinValue); i <= q; i++)
            {
                listContent.Add(i, i.ToString("D" + CoreApp.Current.CurrentLotteryInfo.NumberStringLen));
            }

            string title = "选择" + Group + (RangeType == RangeType.TuoDan ? "拖码" : (RangeType == RangeType.DanMa ? "胆码" : "要排除的号码"));
            var res = NumberSelectWindow.ShowNumberSelectDaliog(listContent, Value, null, title: title, window: Window.GetWindow(this));
            // Only a non-null dialog result is applied. It goes through the Value setter, so the
            // buttons and the expression follow.
            if (res != null)
            {
                Value = res;
            }
        }

        void button_Unchecked(object sender, RoutedEventArgs e)
        {
            // A toggle in either direction marks both the text and the expression as stale; both
            // are rebuilt on the next read.
            _needUpdateValue = true;
            _needUpdateExpression = true;
        }

        void button_Checked(object sender, RoutedEventArgs e)
        {
            _needUpdateValue = true;
            _needUpdateExpression = true;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// These helpers act on the button panel, so they only change anything in grid mode; each
        /// change fires the toggle handlers.
        /// </summary>
        private void SelectAll()
        {
            foreach (ToggleButton item in this.WrapPanel_Number.Children)
            {
                item.IsChecked = true;
            }
        }

        private void SelectNone()
        {
            foreach (ToggleButton item in this.WrapPanel_Number.Children)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Inverts every button's state.
        /// </summary>
        private void SelectBack()
        {
            foreach (ToggleButton item in this.WrapPanel_Number.Children)
            {
                item.IsChecked = !item.IsChecked.Value;
            }
        }

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            SelectAll();
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            SelectNone();
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            SelectBack();
        }

        private void MenuItem_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            SelectAll();
        }

        private void MenuItem_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            SelectNone();
        }

        private void MenuItem_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            SelectBack();
        }

        /// <summary>
        /// Checks the odd numbers and unchecks the rest, parsing each padded label back to an int.
        /// </summary>
        private void MenuItem_SelectDan_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton t in this.WrapPanel_Number.Children)
            {
                int n = Convert.ToInt32(t.Content);
                t.IsChecked = n % 2 == 1;
            }
        }

        /// <summary>
        /// Even counterpart of the odd selection.
        /// </summary>
        private void MenuItem_SelectShuang_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton t in this.WrapPanel_Number.Children)
            {
                int n = Convert.ToInt32(t.Content);
                t.IsChecked = n % 2 == 0;
            }
        }

        private void MenuItem_SelectDa_Click(object sender, RoutedEventArgs e)
        {
            // Midpoint of the range. With 1 to 11 it is 6, so this picks 7 to 11 and the Xiao
            // handler picks 1 to 5, leaving 6 in neither; with 0 to 9 it is 4.5 and the two halves
            // split evenly.
            float f = (this._maxDataValue + this._minDataValue) / 2.0f;
            foreach (ToggleButton t in this.WrapPanel_Number.Children)
            {
                int n = Convert.ToInt32(t.Content);
                t.IsChecked = n > f;
            }
        }

        private void MenuItem_SelectXiao_Click(object sender, RoutedEventArgs e)
        {
            // Same midpoint as above; picks the numbers strictly below it.
            float f = (this._maxDataValue + this._minDataValue) / 2.0f;
            foreach (ToggleButton t in this.WrapPanel_Number.Children)
            {
                int n = Convert.ToInt32(t.Content);
                t.IsChecked = n < f;
            }
        }

        private void UserControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The context menu opens only while the button grid is shown.
            if (Grid_SelectNumber.Visibility != Visibility.Visible)
            {
                return;
            }
            if (this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }
    }
}
