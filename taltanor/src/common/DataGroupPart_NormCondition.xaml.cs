/*
 * Provides a WPF editor for one condition on a LotteryDataNorm. Init builds a ToggleButton for
 * each integer from the norm's MinValue to MaxValue, and the set of checked buttons is the
 * condition's value. Value turns the checked buttons into compact text such as "1-3,5", and when
 * set it checks the buttons named in such text. GetExpression parses that text into an expression
 * string built around Norm.Expression, and wraps it when the ToggleButtonSha exclude switch is on.
 * Button, toggle and setter events set two dirty flags, _needUpdateValue and
 * _needUpdateExpression, so Value and Expression are rebuilt only when next read; ToXml and
 * LoadXml save and restore the state.
 */
using myDataTypeDefi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using taltanor.myThemes;
using taltanor.CP.app;
using taltanor.CP.core;

namespace taltanor.common
{
    public partial class DataGroupPart_NormCondition : UserControl,IGroupCondition
    {
        /// <summary>
        /// Raised by the close button; the control only asks, and the listener is the one that
        /// removes it.
        /// </summary>
        public event EventHandler OnAskDelete;

        /// <summary>
        /// Element name that ToXml gives to the saved condition node.
        /// </summary>
        public const string NORM_CONDITION="Norm_Condition";

        /// <summary>
        /// Returns the norm name, or null when there is no norm; the constructor rejects a null
        /// norm, so a constructed control always has a name here.
        /// </summary>
        public string ConditionTitle
        {
            get {
                if (Norm== null)
                    return null;
                return Norm.Name;
            }
        }

        /// <summary>
        /// Stored from the constructor; nothing in this class reads it.
        /// </summary>
        public ConditionPresentType PresentType { get; private set; }

        /// <summary>
        /// Deletability is held as CloseButton's visibility, and false collapses the button;
        /// UpdateUIState(1) hides the button by setting this to false.
        /// </summary>
        public bool CanConditionDelete
        {
            get
            {
                return CloseButton.Visibility == Visibility.Visible;
            }
            set
            {
                CloseButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Set once in the constructor; its range, Map, Name and Expression drive the buttons, the
        /// row layout and the expression text.
        /// </summary>
        public LotteryDataNorm Norm { get; private set; }

        /// <summary>
        /// True until the first Expression read; any change to the buttons, the type or Value sets
        /// it again, so Expression is rebuilt.
        /// </summary>
        private bool _needUpdateExpression = true;

        /// <summary>
        /// Reads always return true and writes are ignored, so ToXml always saves "True" and the
        /// value LoadXml reads has no effect.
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
        /// Exclude when ToggleButtonSha is checked and Include otherwise; for Exclude,
        /// GetExpression wraps the whole expression in 不( ).
        /// </summary>
        public ConditionType ExpressionType
        {
            get
            {
                if (ToggleButtonSha.IsChecked.Value)
                    return ConditionType.Exclude;
                return ConditionType.Include;
            }
            // The type is held in the checked state of ToggleButtonSha; setting it also marks the
            // expression for rebuilding.
            set
            {
                ToggleButtonSha.IsChecked = value == ConditionType.Exclude;
                _needUpdateExpression = true;
            }
        }

        /// <summary>
        /// When true, the next Value read rebuilds TextEditor_Number from the checked buttons; Init
        /// and the Checked and Unchecked handlers set it.
        /// </summary>
        private bool _needUpdateValue;
        /// <summary>
        /// Cached text of the selection, which Value returns while _needUpdateValue is false.
        /// </summary>
        public string TextEditor_Number = "";
        public string Value
        {
            get
            {
                if (_needUpdateValue)
                {
                    _needUpdateValue = false;
                    // Keys of the checked buttons in ascending order, for example 1,2,3,5,7,8.
                    var buttons = _buttons.Where((x) => { return x.Value.IsChecked == true; }).Select((y) => { return y.Key; }).OrderBy((z) => { return z; }).ToList();
                    StringBuilder TextEditor_Number2 = new StringBuilder();
                    var dlist = new List<int>();
                    // For these names each value is listed on its own, so 1,2,3 gives "1,2,3" with
                    // no ranges.
                    if (Norm.Name == "后二胆码" || Norm.Name == "后三胆码" || Norm.Name == "后四胆码" || Norm.Name == "五星胆码" || Norm.Name == "四星中间号" || Norm.Name == "五星中间号")
                    {
                        TextEditor_Number2.Append(string.Join(",", buttons));
                    }
                    else
                    {
                        // Consecutive values are collapsed: dlist holds the values of a run while
                        // the next value is one more. For 1,2,3,5,7,8, the values 1 and 2 go into
                        // dlist; at 3 the next value is 5, so "1-3," is written; 5 has no run and
                        // gives "5,"; 7 goes into dlist; 8 is last and, with one held value, gives
                        // "7,8". The result is "1-3,5,7,8".
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            var a = buttons[i];
                            if (i < buttons.Count - 1)
                            {
                                if (buttons[i + 1] - a != 1)
                                {
                                    if (dlist.Count == 0)
                                    {
                                        TextEditor_Number2.Append(a);
                                    }
                                    else
                                    {
                                        // A run of three or more values becomes "first-last"; a
                                        // run of exactly two is written as "a,b".
                                        if (dlist.Count > 1)
                                        {
                                            TextEditor_Number2.Append(dlist[0]).Append("-").Append(a);
                                        }
                                        else
                                        {
                                            TextEditor_Number2.Append(dlist[0]).Append(",").Append(a);
                                        }
                                        dlist.Clear();
                                    }
                                    TextEditor_Number2.Append(",");
                                }
                                else
                                {
                                    dlist.Add(a);
                                }
                            }
                            else
                            {
                                // The last value closes any open run and adds no trailing comma.
                                if (dlist.Count == 0)
                                {
                                    TextEditor_Number2.Append(a);
                                }
                                else
                                {
                                    if (dlist.Count > 1)
                                    {
                                        TextEditor_Number2.Append(dlist[0]).Append("-").Append(a);
                                    }
                                    else
                                    {
                                        TextEditor_Number2.Append(dlist[0]).Append(",").Append(a);
                                    }
                                    dlist.Clear();
                                }
                            }
                        }
                    }
                    TextEditor_Number = TextEditor_Number2.ToString();
                }
                return TextEditor_Number;
            }
            set
            {
                // Until Init has built the buttons, the text is dropped.
                if (_buttons == null)
                    return;
                TextEditor_Number = value;
                if (_buttons != null)
                {
                    // Clearing the flag first makes the getter return the text as given. The
                    // unchecking and checking below raise button_Checked and button_Unchecked,
                    // which set the flag again, so any change of a button makes the next read
                    // rebuild the text from the buttons.
                    _needUpdateValue = false;
                    foreach (var i in _buttons.Values)
                    {
                        i.IsChecked = false;
                    }
                    // Each comma-separated part is a single value or a "start-end" range.
                    // Convert.ToInt32 throws FormatException on a non-numeric part, and the
                    // buttons checked before that point stay checked. Values outside
                    // MinValue..MaxValue are skipped, so "0-20" on a 0..9 norm checks 0 to 9.
                    foreach (var i in TextEditor_Number.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (i.Contains("-"))
                        {
                            var no = i.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                            var s = Convert.ToInt32(no[0]);
                            var e = Convert.ToInt32(no[1]);
                            for (int j = s; j <= e; j++)
                            {
                                if (j >= _minDataValue && j <= _maxDataValue)
                                {
                                    _buttons[j].IsChecked = true;
                                }
                            }
                        }
                        else
                        {
                            var no = Convert.ToInt32(i);
                            if (no >= _minDataValue && no <= _maxDataValue)
                            {
                                _buttons[no].IsChecked = true;
                            }
                        }
                    }
                }
                // The expression must be rebuilt for the new selection.
                _needUpdateExpression = true;
            }
        }

        /// <summary>
        /// Built lazily from Value by GetExpression and cached in _expression until a change sets
        /// _needUpdateExpression.
        /// </summary>
        public CP.core.ConditionExpData Expression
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
        public ConditionExpData _expression { get; set; }

        /// <summary>
        /// Holds one ToggleButton for each value from MinValue to MaxValue, keyed by that value.
        /// Value reads and writes the selection through it, and the odd, even, big and small menus
        /// use it to map a button back to its value.
        /// </summary>
        Dictionary<int, ToggleButton> _buttons;

        /// <summary>
        /// Integer bounds of the norm, set in Init; the Value setter ignores numbers outside them.
        /// </summary>
        int _maxDataValue, _minDataValue;
        /// <summary>
        /// Digit count for the default labels; Init fixes it at 1, so the labels are plain numbers.
        /// </summary>
        int _numberLen;

        /// <summary>
        /// Init reads Norm, so Norm is set first; a null norm throws before any button is built.
        /// </summary>
        public DataGroupPart_NormCondition(LotteryDataNorm norm, ConditionPresentType presentType = ConditionPresentType.Auto)
        {
            InitializeComponent();

            if (norm == null)
                throw new Exception("norm不能为 null ！");
            this.Norm = norm;

            this.PresentType = presentType;

            Init();
        }

        private void Init()
        {
            Grid_ContentRoot.ToolTip = Norm.Tip;
            _needUpdateValue = true;
            Grid_SelectNumber.Visibility = Visibility.Visible;
            // The casts truncate the norm's bounds to int, and the loop includes both ends, so
            // MinValue 0 and MaxValue 9 give ten buttons.
            _maxDataValue = (int)this.Norm.MaxValue;
            _minDataValue = (int)this.Norm.MinValue;
            var dic = this.Norm.Map;
            _numberLen = 1;
            _buttons = new Dictionary<int, ToggleButton>(_maxDataValue - _minDataValue + 1);
            for (var i = _minDataValue; i <= _maxDataValue; i++)
            {
                var btn = new ToggleButton
                {
                    Content = i.ToString("d" + _numberLen.ToString()),
                    Margin = new Thickness(2, 0, 0, 3)
                };
                btn.SetStyleKey("ToggleButton_Select");
                // A Map entry replaces the number with its label and sizes the button by the
                // label's length: 41 for three or more characters, 38 for two and 19 for one, or
                // 34 for any norm whose name contains 比.
                if (dic != null && dic.ContainsKey(i))
                {
                    btn.Content = dic[i];
                    btn.Width = (btn.Content.ToString().Length >= 3 ? 41 : (btn.Content.ToString().Length > 1) ? 38 : 19);
                    if (Norm.Name.Contains("比"))
                    {
                        btn.Width = 34;
                    }
                }
                // Both handlers only set the dirty flags; Value and Expression are recomputed when
                // next read.
                btn.Checked += button_Checked;
                btn.Unchecked += button_Unchecked;

                {

                    // These norms spread their buttons over three rows by value: 0–2, 3–5 and 6–8.
                    if (Norm.Name == "二名大中小" || Norm.Name == "二星大中小" || Norm.Name == "二星012" || Norm.Name == "二名012")
                    {
                        if (i < 3)
                        {
                            WrapPanel_Number.Children.Add(btn);
                        }
                        else if (i >= 3 && i < 6)
                        {
                            WrapPanel_Number2.Children.Add(btn);
                        }
                        else if (i >= 6 && i < 9)
                        {
                            WrapPanel_Number3.Children.Add(btn);
                        }
                    }
                    else if (Norm.Name == "三星012" || Norm.Name == "三名012")
                    {
                        // These norms put nine values in each row: 0–8, 9–17 and 18–26.
                        if (i < 9)
                        {
                            WrapPanel_Number.Children.Add(btn);
                        }
                        else if (i >= 9 && i < 18)
                        {
                            WrapPanel_Number2.Children.Add(btn);
                        }
                        else if (i >= 18 && i < 27)
                        {
                            WrapPanel_Number3.Children.Add(btn);
                        }

                    }
                    else
                    {
                        WrapPanel_Number.Children.Add(btn);
                    }
                }


                // Every value is registered in _buttons, including a value that no branch above
                // placed in a panel.
                _buttons.Add(i, btn);
            }

        }

        /// <summary>
        /// Only marks Expression for rebuilding.
        /// </summary>
        private void TextEditor_Number_TextChanged(object sender, TextChangedEventArgs e)
        {
            _needUpdateExpression = true;
        }

        /// <summary>
        /// Builds the expression text from Value. An empty Value gives a default ConditionExpData.
        /// Any parse error is caught and returned as status -1 with an error message; success
        /// returns status 1 with the text.
        /// </summary>
        private ConditionExpData GetExpression()
        {
            if (string.IsNullOrWhiteSpace(this.Value))
                return new ConditionExpData();
            try
            {
                StringBuilder data = new StringBuilder();
                if (ExpressionType == ConditionType.Exclude)
                {
                    data.Append("不(");
                }
                // Ranges ("a-b") and single numbers are handled separately; singles are parsed as
                // float, so a non-numeric part throws and ends in the catch.
                var strs = this.Value.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
                var runP = strs.Where((x) => { return x.Contains("-"); }).ToList();
                var runS = strs.Where((x) => { return !x.Contains("-"); }).ToList();
                var ints = runS.Select((x) => { return Convert.ToSingle(x); }).ToList();
                // An outer 或( ) is needed when more than one term is produced, that is, two or
                // more ranges, or ranges plus singles; the matching check further down closes it.
                if (runP.Count > 1 || (runP.Count!=0 && ints.Count!=0))
                {
                    data.Append("或(");
                }
                // Each range becomes 并(大等于(E,a),小等于(E,b)) followed by a comma, where E is
                // Norm.Expression; "1-3" gives 并(大等于(E,1),小等于(E,3)),.
                foreach (var i in runP)
                {
                    var js = i.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries).Select((x) => { return Convert.ToSingle(x); }).ToList();
                    data.Append("并(");
                    data.Append("大等于(").Append(this.Norm.Expression).Append(",").Append(js[0]).Append(")");
                    data.Append(",");
                    data.Append("小等于(").Append(this.Norm.Expression).Append(",").Append(js[1]).Append(")");
                    data.Append("),");
                }
                // With no singles, the trailing comma after the last range is dropped; otherwise
                // that comma separates the ranges from the single-value term.
                if (ints.Count == 0)
                {
                    data.Remove(data.Length - 1, 1);
                }
                else if (Norm.Name == "后二胆码" || Norm.Name == "后三胆码" || Norm.Name == "后四胆码" || Norm.Name == "五星胆码")
                {
                    // For these four names, each single n becomes its own 在(n,E) with n first; the
                    // terms are joined by commas and wrapped in 或( ) when there are two or more.
                    if (ints.Count > 1)
                    {
                        data.Append("或(");
                    }
                    foreach (var i in ints)
                    {
                        var bn = (int)i;
                        data.Append("在(")  ;
                        data.Append(bn);
                        data.Append(",");
                        data.Append(this.Norm.Expression);
                        data.Append("),");
                    }
                    data.Remove(data.Length - 1, 1);
                    if (ints.Count > 1)
                    {
                        data.Append(")");
                    }
                }else if (Norm.Name.Contains("任意两码"))
                {
                    // For these norms, Norm.Expression holds several space-separated parts. Each
                    // part p gives 在(p, followed by the ToSplitString text of the singles), and
                    // the terms are wrapped in 或( ) when there are two or more parts.
                    var bns = Norm.Expression.Split(' ').ToList();
                    if (bns.Count > 1)
                    {
                        data.Append("或(");
                    }
                    for (int i = 0; i < bns.Count; i++)
                    {
                        data.Append("在(");
                        data.Append(bns[i]).Append(",").Append(ints.ToSplitString(","));
                        data.Append(")");
                        if(i<bns.Count - 1 )
                        {
                            data.Append(",");
                        }
                    }
                    if (bns.Count > 1)
                    {
                        data.Append(")");
                    }
                }
                else
                {
                    // Default case: a single 在 term with E first, followed by the ToSplitString
                    // text of all singles.
                    data.Append("在(");
                    data.Append(this.Norm.Expression).Append(",").Append(ints.ToSplitString(","));
                    data.Append(")");
                }

                if (runP.Count > 1 || (runP.Count!=0 && ints.Count!=0))
                {
                    data.Append(")");
                }

                if (ExpressionType == ConditionType.Exclude)
                {
                    data.Append(")");
                }
                // For example, Value "1-3,5" on an ordinary Include norm yields
                // 或(并(大等于(E,1),小等于(E,3)), then the 在 term for the singles, then the closing
                // parenthesis.
                return new ConditionExpData( 1, data.ToString(), null);
            }catch
            {
                return new ConditionExpData(-1, null, "输入格式错误！");
            }
        }

        public override string ToString()
        {
            return Norm.Name;
        }

        /// <summary>
        /// Only state 1 changes anything. It makes the part a flat row: bottom border only, a -1
        /// bottom margin so that stacked parts overlap by one pixel, automatic width, and hidden
        /// title and delete button. Any other value leaves the control as it is.
        /// </summary>
        public void UpdateUIState(int state)
        {
            switch (state)
            {
                case 1:
                    this.Margin = new Thickness(0, 0, 0, -1);
                    this.CanConditionDelete = false;
                    Border_Content.BorderThickness = new Thickness(0, 0, 0, 1);
                    Border_Content.BorderBrush = new SolidColorBrush(StyleService.GetColor("#55b6babf"));
                    this.Width = double.NaN;
                    Border_PartTitleBack.Visibility = Visibility.Collapsed;
                    Border_PartTitleSplit.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        #region Xml

        //条件的节点定义
        //单一条件
        //<Norm_Condition Norm="DX" ExpressionType="0" Value="" IsConditionEnabled="True"/>
        //Norm对于数据定义的 数据类型
        //ExpressionType对应 ConditionType
        //Value为用户输入
        //IsConditionEnabled为是否启用条件，（未知含义）

        public XElement ToXml()
        {
            // The Value getter runs here, so pending button changes are turned into text first.
            // The Norm attribute holds only the name; LoadXml doesn't read it, because the norm
            // comes from the constructor.
            return new XElement(NORM_CONDITION,
                           new XAttribute("Norm", this.Norm.Name),
                           new XAttribute("ExpressionType", (int)this.ExpressionType),
                           new XAttribute("Value", this.Value),
                           new XAttribute("IsConditionEnabled", this.IsConditionEnabled.ToString())
                );
        }

        /// <summary>
        /// Each attribute is optional, and a missing one keeps the current state. ExpressionType is
        /// applied before Value, and both setters mark the expression dirty. Malformed numbers or
        /// booleans make Convert throw.
        /// </summary>
        public void LoadXml(XElement xml)
        {
            var xne = xml.Attribute("ExpressionType");
            if (xne != null)
                this.ExpressionType = (ConditionType)Convert.ToInt32(xne.Value);
            xne = xml.Attribute("Value");
            if (xne != null)
                this.Value = xne.Value;
            xne = xml.Attribute("IsConditionEnabled");
            if (xne != null)
                this.IsConditionEnabled = Convert.ToBoolean(xne.Value);
        }

        #endregion

        /// <summary>
        /// 显示过滤设置窗口
        /// </summary>
        public void ShowNumberSelectWindow()
        {
            if (_buttons != null)
                return;
            // Dialog labels are the Map label where one exists, otherwise the number zero-padded
            // to the digit count of MaxValue; with MaxValue 27, the value 5 shows as "05".
            Dictionary<int, string> dic = new Dictionary<int, string>();
            if (this.Norm.Map == null)
            {
                for (int i = (int)this.Norm.MinValue; i <= (int)this.Norm.MaxValue; i++)
                {
                    dic.Add(i, i.ToString("D" + ((int)this.Norm.MaxValue).ToString().Length));
                }
            }
            else
            {
                for (int i = (int)this.Norm.MinValue; i <= (int)this.Norm.MaxValue; i++)
                {
                    if (this.Norm.Map.ContainsKey(i))
                    {
                        dic.Add(i, this.Norm.Map[i]);
                    }
                    else
                    {
                        dic.Add(i, i.ToString("D" + ((int)this.Norm.MaxValue).ToString().Length));
                    }
                }
            }

            

            // The current Value is passed in, and a non-null result replaces it through the Value
            // setter, which checks the buttons again.
            string restr = NumberSelectWindow.ShowNumberSelectDaliog(dic, this.Value, this.Norm.Tip, null, null, this.Norm.Name + " 设置条件", Window.GetWindow(this));
            if (restr != null)
                this.Value = restr;
        }

        #region Event handlers

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
        }

        #endregion

        /// <summary>
        /// Any toggle invalidates both caches; nothing is recomputed until Value or Expression is
        /// read.
        /// </summary>
        private void button_Unchecked(object sender, RoutedEventArgs e)
        {
            _needUpdateValue = true;
            _needUpdateExpression = true;
        }

        private void button_Checked(object sender, RoutedEventArgs e)
        {
            _needUpdateValue = true;
            _needUpdateExpression = true;
        }

        #region Event handlers

        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            this.ShowNumberSelectWindow();
        }

        /// <summary>
        /// Raises OnAskDelete with this control as the sender, but only when a handler is attached.
        /// </summary>
        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            if (OnAskDelete != null)
                OnAskDelete(this, new EventArgs());
        }


        /// <summary>
        /// Checks every button in all three rows; each change raises button_Checked, which marks
        /// the caches dirty.
        /// </summary>
        void SelectAll()
        {
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {
                i.IsChecked = true;
            }
            foreach (ToggleButton i in WrapPanel_Number2.Children)
            {
                i.IsChecked = true;
            }
            foreach (ToggleButton i in WrapPanel_Number3.Children)
            {
                i.IsChecked = true;
            }
        }

        /// <summary>
        /// Unchecks every button in all three rows, marking the caches dirty through
        /// button_Unchecked.
        /// </summary>
        void SelectNone()
        {
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {

                i.IsChecked = false;
            }
            foreach (ToggleButton i in WrapPanel_Number2.Children)
            {
                i.IsChecked = false;
            }
            foreach (ToggleButton i in WrapPanel_Number3.Children)
            {
                i.IsChecked = false;
            }
        }

        /// <summary>
        /// Inverts only the buttons in WrapPanel_Number; IsChecked.Value expects two-state buttons.
        /// </summary>
        void SelectBack()
        {
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {
                i.IsChecked = !(i.IsChecked.Value);
            }
        }

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            this.SelectNone();
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            this.SelectBack();
        }


        /// <summary>
        /// The context menu items call the same routines as the buttons.
        /// </summary>
        private void MenuItem_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
        }

        private void MenuItem_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            this.SelectNone();
        }

        private void MenuItem_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            this.SelectBack();
        }

        /// <summary>
        /// Checks odd values and unchecks the rest, so for 0..9 it checks 1, 3, 5, 7 and 9.
        /// </summary>
        private void MenuItem_SelectDan_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {
               // The button's value is its key in _buttons (a Map label is not a number). It works
               // on the first row only.
               int a= _buttons.First(x => x.Value == i).Key;
               i.IsChecked = a%2==1;

            }
        }

        /// <summary>
        /// Checks even values in the first row; the key is used, so Map labels don't matter.
        /// </summary>
        private void MenuItem_SelectShuang_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {
                int a = _buttons.First(x => x.Value == i).Key;
                i.IsChecked = a % 2 == 0;

            }
        }

        private void MenuItem_SelectDa_Click(object sender, RoutedEventArgs e)
        {
            // The threshold is the midpoint of the norm's range: for 0..9 it is 4.5, so 5–9 are
            // checked in the first row.
            float az = (Norm.MaxValue + Norm.MinValue) / 2.0f;
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {
                int a = _buttons.First(x => x.Value == i).Key;
                i.IsChecked = a > az;

            }
        }

        private void MenuItem_SelectXiao_Click(object sender, RoutedEventArgs e)
        {
            // Checks values below the midpoint: 0–4 for 0..9. For 0..8 the midpoint is 4, so 4 is
            // neither big nor small.
            float az = (Norm.MaxValue + Norm.MinValue) / 2.0f;
            foreach (ToggleButton i in WrapPanel_Number.Children)
            {
                int a = _buttons.First(x => x.Value == i).Key;
                i.IsChecked = a < az;

            }
        }
        #endregion

        /// <summary>
        /// The context menu opens only while the number grid is visible, which Init sets.
        /// </summary>
        private void UserControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Grid_SelectNumber.Visibility != Visibility.Visible)
                return;
            if (this.ContextMenu != null)
                this.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Toggling exclude changes only the outer wrapper, so the expression is invalidated but
        /// Value is not.
        /// </summary>
        private void ToggleButtonSha_Click(object sender, RoutedEventArgs e)
        {
            _needUpdateExpression = true;
        }

    }
}
