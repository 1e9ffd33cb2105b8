/*
 * A WPF editor for one lottery number-group condition that turns the user's choices into a
 * condition expression string and saves and restores them as XML. One control builds two layouts.
 * When the category name in Public.fenlei contains "pk10", the constructor generates one row of
 * ten toggle buttons per rank plus a row of hit-count toggles. Otherwise five text editors take
 * digit sets and the toggles in WrapPanel_Number give the hit count. Edits only mark the cached
 * expression stale; reading Expression rebuilds it through GetExpression from Position, the
 * selected digits and HitCount. The reset routine runs at the end of construction, so
 * isUpdateCount and the default hit count are set before the first read.
 */
using taltanor.CP.core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Xml.Linq;

namespace taltanor.common
{
    /// <summary>
    /// DataGroup_NormFushiConfition.xaml 的交互逻辑
    /// </summary>
    public partial class DataGroup_NormFushiConfition: UserControl,IGroupCondition
    {
        private bool _needUpdateValue;
        private Dictionary<int, ToggleButton> _buttons;
        private int _maxDataValue;
        private int _minDataValue;

        public CP.app.LotteryDataNorm Norm { get; private set; }

        private int NumCount = 2;
        /// <summary>
        /// Rank buttons in row order, ten per row. Each Tag holds its row index as a string, which
        /// is how the row buttons and GetExpression find a row's buttons.
        /// </summary>
        private List<ToggleButton> Nums = new List<ToggleButton>();

        public DataGroup_NormFushiConfition(CP.app.LotteryDataNorm norm, ConditionPresentType presentType= ConditionPresentType.Auto)
        {
            this.Norm = norm;
            this.InitializeComponent();

            Nums = new List<ToggleButton>();

            // The category is re-read at every such check across the class, so each member follows
            // whichever layout Public.fenlei names at that moment.
            if(CP.app.Public.fenlei.ToLower().Contains("pk10"))
            {
                taltanorGrid.Visibility = System.Windows.Visibility.Collapsed;
                // Rows run from 0 to Norm.MaxValue inclusive, so MaxValue 4 gives five rows.
                // GetHeaderText labels only indexes 0 to 4 and returns an empty label for later
                // rows.
                for (int i = 0; i <= Norm.MaxValue; i++)
                {
                    System.Windows.Controls.WrapPanel p1 = new System.Windows.Controls.WrapPanel();
                    p1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    p1.Margin = new Thickness(0, 3, 0, 0);

                    System.Windows.Controls.TextBlock n1 = new System.Windows.Controls.TextBlock();
                    n1.Text = GetHeaderText(i);
                    n1.Width = 50;
                    n1.TextAlignment = TextAlignment.Right;
                    p1.Children.Add(n1);

                    // Buttons show 1 to 10, and GetExpression emits this Content as the selected
                    // number. Tag ties the button to row i.
                    for (int j = 1; j <= 10; j++)
                    {
                        ToggleButton t1 = new ToggleButton();
                        t1.Content = j.ToString();
                        t1.Tag = i.ToString();
                        t1.Click += new RoutedEventHandler(this.ToggleButton_Click);
                        taltanor.myThemes.GlobalResourceService.SetStyleKey(t1, "ToggleButton_Select");
                        p1.Children.Add(t1);
                        Nums.Add(t1);
                    }

                    // The select-all and clear buttons carry the same row Tag, which
                    // Selectbutton_Click and Clearbutton_Click match against the Tags in Nums.
                    System.Windows.Controls.Button btn = new System.Windows.Controls.Button();
                    btn.ToolTip = "全选";
                    btn.Width = 20;
                    btn.Height = 22;
                    btn.Tag = i.ToString();
                    btn.VerticalAlignment = VerticalAlignment.Top;
                    btn.Margin = new Thickness(12, 0, 0, 0);
                    btn.Click += new RoutedEventHandler(this.Selectbutton_Click);
                    taltanor.myThemes.GlobalResourceService.SetStyleKey(btn, "AllButtonStyle");
                    p1.Children.Add(btn);

                    System.Windows.Controls.Button btn1 = new System.Windows.Controls.Button();
                    btn1.ToolTip = "全清";
                    btn1.Width = 20;
                    btn1.Height = 22;
                    btn1.Tag = i.ToString();
                    btn1.VerticalAlignment = VerticalAlignment.Top;
                    btn1.Margin = new Thickness(2, 0, 0, 0);
                    taltanor.myThemes.GlobalResourceService.SetStyleKey(btn1, "ClearButtonStyle");
                    btn1.Click += new RoutedEventHandler(this.Clearbutton_Click);
                    p1.Children.Add(btn1);

                    pk10AllPanel.Children.Add(p1);
                }

                // Hit-count choices run from MinValue to MaxValue + 1; with MinValue 0 and
                // MaxValue 4 this gives buttons 0 to 5, with all but 0 checked at first.
                for (int i = (int)Norm.MinValue; i <= Norm.MaxValue + 1; i++)
                {
                    ToggleButton t1 = new ToggleButton();
                    t1.Content = i.ToString();
                    t1.IsChecked = i > 0;
                    t1.Click += new RoutedEventHandler(this.ToggleButton_Click);
                    taltanor.myThemes.GlobalResourceService.SetStyleKey(t1, "ToggleButton_Select");
                    WrapPanel_Number1.Children.Add(t1);
                }
            }
            


            // The setter picks which close button is visible, and the reset call after it applies
            // the default selections.
            this.CanConditionDelete = true;
            // 命中个数默认为全部位置（与清空时相同），使条件一建好就能编译
            this.CloseButton_Click_1(null, null);
        }

        private void Clearbutton_Click(object sender, RoutedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            var btn = sender as System.Windows.Controls.Button;
            // Only rank buttons are searched, so hit-count buttons are untouched. isUpdateCount is
            // not recounted here because it depends only on the hit-count panel.
            var tgs = Nums.Where(t => t.Tag.ToString() == btn.Tag.ToString());
            foreach (var n in tgs)
            {
                n.IsChecked = false;
            }
            _needUpdateExpression = true;
        }

        private void Selectbutton_Click(object sender, RoutedEventArgs e)
        {
            if( sender == null)
            {
                return;
            }
           var btn= sender as System.Windows.Controls.Button;
            // Checks every button in the clicked row and sets _needUpdateExpression, like
            // ToggleButton_Click.
            var tgs= Nums.Where(t => t.Tag.ToString() == btn.Tag.ToString());
            foreach(var n in tgs)
            {
                n.IsChecked = true;
            }
            _needUpdateExpression = true;
        }
        private string GetHeaderText(int index)
        {
            switch (index)
            {
                case 0:
                    return "第一名:";
                case 1:
                    return "第二名:";
                case 2:
                    return "第三名:";
                case 3:
                    return "第四名:";
                case 4:
                    return "第五名:";
                default:
                    return "";
            }
        }
        #region IGroupCondition接口实现 
        public bool CanConditionDelete
        {
            get
            {
                // The getter reads CloseButton alone. In the pk10 layout the setter shows
                // CloseButton for false, so after setting true this returns false there.
                bool b = (CloseButton.Visibility == Visibility.Visible);
                return b;
            }
            set
            {
                // Exactly one of the two close buttons ends up visible; which one a true value
                // selects is swapped between the two layouts.
                if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
                {
                    CloseButton1.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    CloseButton.Visibility = (!value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else
                {
                    CloseButton1.Visibility = value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    CloseButton.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }

            }
        }
        string _ConditionTitle;
        public string ConditionTitle
        {
            get
            {
                // Reads the text box rather than the stored field, so text edited directly in the
                // box is what gets reported and saved.
                return this.PiPeiName.Text;
            }
            set
            {
                this.PiPeiName.Text = value;
                this._ConditionTitle = value;
            }
        }

        public bool IsConditionEnabled
        {
            get
            {
                // Always reports true, and the setter ignores its value.
                bool b = (true);
                return b;
            }
            set
            {

            }
        }

        ConditionExpData _expression;
        /// <summary>
        /// 生成条件表达式
        /// </summary>
        public ConditionExpData Expression
        {
            get
            {
                // The cache starts stale, so the first read always builds. After that only edits
                // that set the flag cause a rebuild, and any change that bypasses the flag keeps
                // the old expression.
                if (_needUpdateExpression)
                {
                    _expression = GetExpression();
                    _needUpdateExpression = false;
                }
                return _expression;
            }
        }

       public string Value
       {
            get 
           {
                // Value works as a non-empty flag for GetExpression: "true" when the active layout
                // has any input, otherwise the empty string. In pk10 mode only checked rank
                // buttons count, and the editors are ignored.
                if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
                {
                    var p1 = Nums.Where(t => t.IsChecked == true).Count();
                    if (p1 > 0)
                    {
                        return "true";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(TextEditor_Number.Text) || !string.IsNullOrEmpty(TextEditor_Number5.Text) || 
                      !string.IsNullOrEmpty(TextEditor_Number2.Text) || !string.IsNullOrEmpty(TextEditor_Number3.Text) ||
                      !string.IsNullOrEmpty(TextEditor_Number4.Text)  )
                    {
                        return "true";
                    }
                }

                return "";
            }
            set 
            { 
                // The same text goes to all five editors. In pk10 mode the rank buttons stay as
                // they are, so there this setter changes nothing the expression reads except the
                // staleness flag.
                this._needUpdateExpression = true;
                this.TextEditor_Number.Text = value;
                this.TextEditor_Number2.Text = value;
                this.TextEditor_Number3.Text = value;
                this.TextEditor_Number4.Text = value;
                this.TextEditor_Number5.Text = value;
            }
       }

        public event EventHandler OnAskDelete;
        #endregion

        /// <summary>
        /// 所有组逻辑类型静态对象
        /// </summary>
        public static Dictionary<int, string> GroupLuoJiMap { get; private set; }
        #region IGroupCondition接口实现 
        public string Position
        {
            get
            {
                // The argument list of the norm expression, e.g. "顺子(万位,千位)" or "(万位,千位)"
                // becomes "万位,千位". This assumes the expression ends with ")".
                return this. Norm.Expression.Substring(Norm.Expression.IndexOf("(") + 1, Norm.Expression.Length - Norm.Expression.IndexOf("(") - 2);
            }
            set
            {                 
                // Position is always derived from Norm.Expression; the setter only marks the cache
                // stale.
                _needUpdateExpression = true;
            }
        }
        private bool _needUpdateExpression = true;

        /// <summary>
        /// 组逻辑类型值（内部值）
        /// </summary>
        
        public int GroupLuoJi
        {
            get
            {
                // The value is only written out by ToXml; GetExpression does not read it.
                return this._groupLuoJi;
            }
            set
            {
                this._groupLuoJi = value;
            }
        }
        #endregion

        private ConditionExpData GetExpression()
        {
            // Returns an empty ConditionExpData when nothing is entered or no hit-count button is
            // counted. Otherwise it emits one 在 term per position, wrapped in 相加 when there are
            // several, followed by HitCount. Example: positions 万位,千位, editors "12" and empty, and
            // hit count 2 give 在(相加(在(万位,1,2),在(千位,0,1,2,3,4,5,6,7,8,9)),2). A single position
            // omits the 相加(...) wrapper.
            if (string.IsNullOrWhiteSpace(Value)|| isUpdateCount<=0)
            {
                return new ConditionExpData();
            }
            List<string> positions = new List<string>();
            // Empty items are dropped, so index a counts only real positions and pairs position a
            // with rank row a or editor a.
            positions.AddRange(this.Position.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            var sb = new StringBuilder();
            sb.Append("在(");
            if (positions.Count > 1)
            {
                sb.Append("相加(");
            }
            for (int a = 0; a < positions.Count; a++)
            {
                sb.Append("在(");
                sb.Append(positions[a]);
                sb.Append(",");
                if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
                {
                    var num = new StringBuilder();
                    // Position a takes the buttons of row a. Checked 3 and 7 give "3,7", and a row
                    // with nothing checked contributes "-1".
                    var n1 = Nums.Where(t => t.Tag.ToString() == a.ToString()).ToList();
                    for(var b = 0; b < n1.Count; b++)
                    {
                        if(n1[b].IsChecked==true)
                        {
                            num.Append(n1[b].Content.ToString());
                            num.Append(",");
                        }
                    }
                   
                    if (string.IsNullOrEmpty(num.ToString()))
                    {
                        num.Append("-1,");
                    }
                    // Drops the comma left after the last appended number.
                    num.Remove(num.Length - 1, 1);
                    sb.Append(num.ToString());
                }
                else if (a == 0)
                {
                    string str = this.TextEditor_Number.Text;//实际数据 
                    sb.Append(this.GetValue(str));
                }
                else if (a == 1)
                {
                    string str2 = this.TextEditor_Number2.Text;//实际数据 
                    sb.Append(this.GetValue(str2));
                }
                else if (a == 2)
                {
                    string str3 = this.TextEditor_Number3.Text;//实际数据 
                    sb.Append(this.GetValue(str3));
                }
                else if (a == 3)
                {
                    string str4 = this.TextEditor_Number4.Text;//实际数据 
                    sb.Append(this.GetValue(str4));
                }
                else if (a == 4)
                {
                    string str5 = this.TextEditor_Number5.Text;//实际数据 
                    sb.Append(this.GetValue(str5));
                }
                // Closes this position's term. In the editor layout only five editors exist, so a
                // sixth or later position gets just its name and a comma before this.
                sb.Append("),");
            }
            // Removes the comma after the last term before the closing brackets.
            sb.Remove(sb.Length - 1, 1);
            if (positions.Count > 1)
            {
                sb.Append(")");
            }
            sb.Append(",");
            sb.Append(this.HitCount);
            sb.Append(")");

            return new ConditionExpData(1, sb.ToString(),null);
        }
        public string pass = @"\t\r\n\s";
        public string passnum = @"[^0-9]+";

      /// <summary>
      /// Keeps only the digits of the text and joins them with commas, so "1 2a3" becomes "1,2,3".
      /// Duplicates stay, so "11" gives "1,1". Empty text means all ten digits, but text with no
      /// digit, such as spaces only, yields an empty string.
      /// </summary>
      private   string GetValue(string txt)
        {

            string str = txt;
            if (string.IsNullOrEmpty(str))
            {
                str = "0123456789";
            }
            string t = Regex.Replace(str, pass, "");
            string x = Regex.Replace(t, passnum, "");           

            StringBuilder text = new StringBuilder();
            for (var n = 0; n < x.Length; n++)
            {
                text.Append(x[n]);
                if (n < x.Length - 1)
                {
                    text.Append(",");
                }
            }
            return text.ToString();
        }
        int _groupLuoJi = 1;
        /// <summary>
        /// Count of checked hit-count buttons as of the last ToggleButton_Click; GetExpression
        /// returns an empty expression while it is zero or below. It starts at 1, but the
        /// constructor's reset recounts it.
        /// </summary>
        int isUpdateCount = 1;
        /// <summary>
        /// Restores what ToXml saved. A template entry carries none of these attributes and
        /// leaves the editor as it is.
        /// </summary>
        public void LoadXml(XElement config)
        {
            // Number2 to Number5 are read without null checks, so any element carrying Number1
            // must carry all five, as ToXml writes them.
            if (config.Attribute("Number1") != null)
            {
                this.TextEditor_Number.Text = config.Attribute("Number1").Value;
                this.TextEditor_Number2.Text = config.Attribute("Number2").Value;
                this.TextEditor_Number3.Text = config.Attribute("Number3").Value;
                this.TextEditor_Number4.Text = config.Attribute("Number4").Value;
                this.TextEditor_Number5.Text = config.Attribute("Number5").Value;
            }
            var checkedButtons = config.Attribute("CheckedButtons");
            if (checkedButtons != null)
            {
                // Each character maps by position to the ToggleButtons order, so the button counts
                // at load must match those at save (same layout and Norm range). Surplus
                // characters or buttons are left as they are.
                var buttons = ToggleButtons.ToList();
                for (int i = 0; i < buttons.Count && i < checkedButtons.Value.Length; i++)
                {
                    buttons[i].IsChecked = checkedButtons.Value[i] == '1';
                }
                // Setting IsChecked in code does not raise Click, so the handler is called
                // directly to recount isUpdateCount and mark the expression stale.
                this.ToggleButton_Click(null, null);
            }
        }

        /// <summary>
        /// The rank buttons, then the hit-count buttons of both layouts.
        /// </summary>
        private IEnumerable<ToggleButton> ToggleButtons
        {
            // Both hit-count panels are included whatever the layout, so the saved string keeps
            // one shape. The inactive panel's buttons just keep their state.
            get { return Nums.Concat(WrapPanel_Number1.Children.OfType<ToggleButton>()).Concat(WrapPanel_Number.Children.OfType<ToggleButton>()); }
        }
        /// <summary>
        /// 命中个数确定
        /// </summary>
         public string HitCount
         {
             get
             {
                 System.Text.StringBuilder sb = new StringBuilder();
                 if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
                 {
                     // The pk10 layout reports each button's Content, the number shown, while the
                     // other layout reports each button's Tag. Every child is cast to
                     // ToggleButton, so these panels must hold nothing else.
                     foreach (ToggleButton tb in this.WrapPanel_Number1.Children)
                     {
                         if (tb.IsChecked == true)
                         {
                             sb.Append(tb.Content.ToString());
                             sb.Append(",");
                         }
                     }
                 }
                 else
                 {
                     foreach (ToggleButton tb in this.WrapPanel_Number.Children)
                     {
                         if (tb.IsChecked == true)
                         {
                             sb.Append(tb.Tag.ToString());
                             sb.Append(",");
                         }
                     }
                 }
                 // Trim removes the trailing comma, so buttons 1 to 3 give "1,2,3"; with nothing
                 // checked the result is empty.
                 return sb.ToString().Trim(new char[] { ',' });
             }
             set 
             {
                 // The setter only marks the cache stale; the value itself always comes from the
                 // buttons.
                 this._needUpdateExpression = true;
             }
         }

        /// <summary>
        /// CheckedButtons holds one '0' or '1' per ToggleButtons entry, in that order. For example,
        /// "0110" means four buttons with the middle two checked.
        /// </summary>
        public XElement ToXml()
        {
            // The typed digits and the toggle states are saved as well, so LoadXml can bring the
            // condition back.
            return new XElement("NormGroupCondition",
               new XAttribute("ConditionTitle", this.ConditionTitle),
               new XAttribute("IsConditionEnabled", this.IsConditionEnabled.ToString()),
               new XAttribute("GroupLuoJi", this.GroupLuoJi),
               new XAttribute("Number1", this.TextEditor_Number.Text),
               new XAttribute("Number2", this.TextEditor_Number2.Text),
               new XAttribute("Number3", this.TextEditor_Number3.Text),
               new XAttribute("Number4", this.TextEditor_Number4.Text),
               new XAttribute("Number5", this.TextEditor_Number5.Text),
               new XAttribute("CheckedButtons", string.Concat(ToggleButtons.Select(x => x.IsChecked == true ? "1" : "0")))
               );
        }

        private void TextEditor_Number_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStatus();
        }

        private void TextEditor_Number2_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStatus();
        }

        private void TextEditor_Number3_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStatus();
        }

        private void TextEditor_Number4_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStatus();
        }

        private void TextEditor_Number5_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // The cache is marked stale on every text change. Clearing every editor makes Value
            // empty, so the rebuilt expression is empty.
            this._needUpdateExpression = true;
        }

       
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Rank-button clicks also arrive here, so every click recounts the active hit-count
            // panel even when only a rank changed.
            _needUpdateExpression = true;
            if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
            {
                int a = 0;
                foreach (ToggleButton tb in this.WrapPanel_Number1.Children)
                {
                    // IsChecked.Value assumes two-state buttons; a null state would throw
                    // InvalidOperationException.
                    if (tb.IsChecked.Value)
                    {
                        a++;
                    }
                }
                this.isUpdateCount = a;
            }
            else
            {
                int a = 0;
                foreach (ToggleButton tb in this.WrapPanel_Number.Children)
                {
                    if (tb.IsChecked.Value)
                    {
                        a++;
                    }
                }
                this.isUpdateCount = a;
            }
        }

     

        public void Clear()
        {
            // Clearing restores the defaults the constructor applies, not an empty state.
            this.CloseButton_Click_1(null, null);
        }

        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            // In pk10 mode the first hit-count button is unchecked and the rest are checked, so
            // with MinValue 0 and MaxValue 4 the hit count becomes 1,2,3,4,5. In the editor layout
            // only the button at index MaxValue + 1 stays checked, for example the sixth when
            // MaxValue is 4.
            if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
            {
                for (int i = 0; i < WrapPanel_Number1.Children.Count; i++)
                {
                    ((ToggleButton)WrapPanel_Number1.Children[i]).IsChecked = false;
                    // Every button is first unchecked, then all but index 0 are rechecked. The
                    // choice goes by index, not by the number shown.
                    if (i > 0)
                    {
                        ((ToggleButton)WrapPanel_Number1.Children[i]).IsChecked = true;
                    }
                }

                // All rank buttons are unchecked. _needUpdateExpression and isUpdateCount are
                // refreshed after the reset.
                for(var n = 0; n < this.Nums.Count; n++)
                {
                    this.Nums[n].IsChecked = false;
                }
            }
            else
            {
                this.TextEditor_Number.Text = "";
                this.TextEditor_Number2.Text = "";
                this.TextEditor_Number3.Text = "";
                this.TextEditor_Number4.Text = "";
                this.TextEditor_Number5.Text = "";
                for (int i = 0; i < WrapPanel_Number.Children.Count; i++)
                {
                    ((ToggleButton)WrapPanel_Number.Children[i]).IsChecked = false;
                    // If the panel has fewer than MaxValue + 2 buttons, none stays checked,
                    // isUpdateCount becomes 0, and the expression stays empty.
                    if (i == Norm.MaxValue + 1)
                    {
                        ((ToggleButton)WrapPanel_Number.Children[i]).IsChecked = true;
                    }
                }
            }
            // Recounts isUpdateCount for the new selection and marks the expression stale. In pk10
            // mode Value is now empty because all ranks are cleared, so Expression stays empty
            // until a rank is chosen.
            this.ToggleButton_Click(null, null);
        }
    }
}
