/*
 * Turns typed, pasted or imported digit text into a list of bets and builds a condition expression
 * that matches any of them at the positions parsed from the norm's expression. The constructor
 * fixes numCount and the digits per bet from the type string and from whether Public.fenlei names
 * pk10, where every number takes two digits. TextEditor_2_TextChanged splits the text into unique
 * bets in arrCount1, which Value joins. GetExpression reads Value, Position and the two toggle
 * buttons to build the nested expression, either position by position in order or, with
 * ToggleButtonZu, in any order with distinct numbers. The result is cached and rebuilt only after
 * _needUpdateExpression is set.
 */
#pragma warning disable 1591

namespace taltanor.common {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Xml.Linq;
    using System.IO;
    using taltanor.CP.core;
    using taltanor.CP.app;
    using System.Text.RegularExpressions;
    using System.Text;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// DataGroup_PinJieCondition
    /// </summary>
    public partial class DataGroup_PinJieCondition : System.Windows.Controls.UserControl, taltanor.CP.core.IGroupCondition {
        

        private string _ConditionTitle;
        /// <summary>
        /// Digits per bet in the text: numCount for plain lotteries, and twice that for pk10, where
        /// each number takes two digits.
        /// </summary>
        private int splitNum = 2;
        private bool _needUpdateValue;
        private ConditionExpData _expression;
        /// <summary>
        /// Numbers per bet; each bet's summed position terms are compared with this count.
        /// </summary>
        public int numCount = 2;
        private int _maxDataValue;
        private int _minDataValue;
        /// <summary>
        /// With pk10 in Public.fenlei, "3d" gives numCount 3 and splitNum 6; otherwise it gives 3
        /// and 3. A type other than 2d, 3d or 4d keeps the field defaults of 2 and 2, even for
        /// pk10.
        /// </summary>
        public DataGroup_PinJieCondition(LotteryDataNorm norm, string type ="2d",ConditionPresentType presentType = ConditionPresentType.Auto) {
            this.Norm = norm;
      
            if (type == "2d")
            {
                this.numCount = 2;
                this.splitNum = this.numCount * (Public.fenlei.ToLower().Contains("pk10") ? 2 : 1); 
            }
            else if(type == "3d")
            {
                this.numCount = 3;
                this.splitNum = this.numCount * (Public.fenlei.ToLower().Contains("pk10") ? 2 : 1); 
            }
            else if (type == "4d")
            {
                this.numCount = 4;
                this.splitNum = this.numCount * (Public.fenlei.ToLower().Contains("pk10") ? 2 : 1); 
            }
            this.InitializeComponent();

        }
        public LotteryDataNorm Norm { get; private set; }
        /// <summary>
        /// Backed by the PiPeiName text box; the setter also keeps a copy in _ConditionTitle.
        /// </summary>
        public string ConditionTitle {
            get {
                return this.PiPeiName.Text;
            }
            set {
                this.PiPeiName.Text = value ;
                this._ConditionTitle = value;
            }
        }
        private int _groupLuoJi = 1;
        public int GroupLuoJi
        {
            get
            {
                return _groupLuoJi;
            }
            set
            {
                _groupLuoJi = value;
            }
        }
        public bool IsConditionEnabled {
            get {
                return true;
            }
            set {
            }
        }
        private bool _needUpdateExpression = true;
        public ConditionExpData Expression {
            get {
                if (this._needUpdateExpression) {
                    this._expression = this.GetExpression();
                    this._needUpdateExpression = false;
                }
                return this._expression;
            }
        }

        /// <summary>
        /// Comma-joined bets from arrCount1, not the raw text. The setter writes TextEditor_2 only
        /// when the text differs, and its TextChanged handler then rebuilds arrCount1.
        /// </summary>
        public string Value
        {
            get
            {

                return string.Join(",", arrCount1).ToString() ;
          

            }
            set
            {
                if (value == TextEditor_2.Text) return;
                this._needUpdateExpression = true;
                TextEditor_2.Text =  value;

            }
        }

        /// <summary>
        /// Text between the first "(" and the last character of the norm's expression, so
        /// "X(1,2,3)" gives "1,2,3"; the last character, expected to be ")", is dropped.
        /// </summary>
        public string Position
        {
            get
            {
                return Norm.Expression.Substring(Norm.Expression.IndexOf("(") + 1, Norm.Expression.Length - Norm.Expression.IndexOf("(") - 2).ToString();

            }
            set
            {
                this._needUpdateExpression = true;
            }
        }
        public void Start(int len, int curr_code_pos, string[] code, string[] temp)
        {
            if (len == curr_code_pos)
            {
                int j;
                for (j = 0; j < len; j++)
                {
                    str += temp[j];
                }
                for (j = 0; j < len; j++)
                {
                    if (code[code.Length - 1] != temp[j])
                    {
                        break;
                    }
                }
                if (j < len)
                {
                    str = "";
                }
            }
            else
                for (int j = 0; j < code.Length - 1; j++)
                {
                    temp[curr_code_pos] = code[curr_code_pos];
                    Start(len, curr_code_pos + 1, code, temp);
                }
        }
        private string str = "";
        /// <summary>
        /// Unique bets parsed from TextEditor_2; pk10 bets hold their numbers without leading
        /// zeros, so 01 and 10 are stored as "110".
        /// </summary>
        public List<string> arrCount1 = new List<string>();

        /// <summary>
        /// For a non-pk10 2d norm at positions 1,2 with bets 12 and 35, in order mode this gives
        /// 或(在(相加(在(1,1),在(2,2)),2),在(相加(在(1,3),在(2,5)),2)); a single bet omits the 或 wrapper.
        /// </summary>
        private ConditionExpData GetExpression() {
          	if (string.IsNullOrWhiteSpace(this.Value))
                return new ConditionExpData();
            StringBuilder str = new StringBuilder();
            List<string> arrTemp = new List<string>();
            arrTemp = this.Position.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();


            List<string> arrCurr = new List<string>();


            if (this.ExpressionType == ConditionType.Exclude)
                str.Append("不(");

            arrCurr =  this.Value.Split(new char[] { ',' }).ToList();

            // Group mode adds a 并 prefix that also requires 不同数 of the positions to equal the
            // number of positions. In this mode each position term below lists every number of the
            // bet instead of just one.
            if (ToggleButtonZu.IsChecked.Value)
            {
                str.Append("并(等于(不同数(").Append(arrTemp.ToSplitString(",")).Append("),").Append(arrTemp.Count).Append("),");
            
            }

            if (arrCurr.Count > 1) str.Append("或(");

            for (int i = 0; i < arrCurr.Count; i++)
            {
                str.Append("在(");
                str.Append("相加(");
                for (int j = 0; j < arrTemp.Count; j++)
                {
                    str.Append("在(");
                    str.Append( arrTemp[j]);
                    str.Append(",");
                    if (Public.fenlei.ToLower().Contains("pk10"))
                    {
                        if (ToggleButtonZu.IsChecked.Value)
                        {
                            // Splits the bet into numbers, so "1023" becomes "10,2,3": a "1"
                            // followed by "0" is 10, a "0" is skipped in favour of the next digit,
                            // and any other digit stands alone.
                            for (int kk = 0; kk < arrCurr[i].Length; kk++)
                            {
                                if (arrCurr[i][kk].ToString() == "1" && arrCurr[i].Substring(kk, arrCurr[i].Length - kk).Length > 1 && arrCurr[i][kk + 1].ToString() == "0")
                                {
                                    str.Append( "10");
                                    kk++;
                                }
                                else if (arrCurr[i][kk].ToString() == "0")
                                {
                                     str.Append(arrCurr[i][kk+1]);
                                     kk++;
                                }
                                else
                                {
                                     str.Append(arrCurr[i][kk]);
                                }
                                // The comma test runs after kk may have skipped a second digit, so
                                // no comma follows the last number.
                                if (kk < arrCurr[i].Length - 1) str.Append(",");
                            }
                        }
                        else
                        {
                            // The j-th number of the bet, read as above: "1023" gives 10, 2, 3.
                            int k = 0;
                            // Walks past the first j numbers, taking two characters for "10" or a
                            // leading "0" and one character otherwise; for "1023" and j = 1, k
                            // moves from 0 to 2 and picks "2".
                            for (int n = 0; n < j; n++) k += (arrCurr[i][k] == '1' && k + 1 < arrCurr[i].Length && arrCurr[i][k + 1] == '0') || arrCurr[i][k] == '0' ? 2 : 1;
                            if (arrCurr[i][k].ToString() == "1" && arrCurr[i].Substring(k, arrCurr[i].Length - k).Length > 1 && arrCurr[i][k + 1].ToString() == "0")
                            {
                                 str.Append( "10");
                            }
                            else if (arrCurr[i][k].ToString() == "0")
                            {
                                 str.Append(arrCurr[i][k + 1]);
                            }
                            else
                            {
                                str.Append(arrCurr[i][k]);
                            }
                        }
                    }
                    else
                    {
                        if (ToggleButtonZu.IsChecked.Value)
                        {

                            for (int kk = 0; kk < arrCurr[i].Length; kk++)
                            {
                                str.Append(arrCurr[i][kk]);
                                if (kk < arrCurr[i].Length - 1) str.Append(",");
                            }
                        }
                        else
                        {
                            // Order mode: the j-th digit of the bet is the number required at the
                            // j-th position, so a bet needs at least as many digits as there are
                            // positions.
                            str.Append(arrCurr[i][j]);
                        }
                    }

                    str.Append(")");


                    if (j < arrTemp.Count - 1) str.Append(",");
                }
                str.Append(")");
                str.Append(",");
                // Recovers numCount from splitNum, so pk10 3d gives 6 / 2 = 3, and each bet's
                // summed terms are compared with the count of numbers.
                str.Append(splitNum / (Public.fenlei.ToLower().Contains("pk10") ? 2 : 1));
                str.Append(")");
                str.Append(",");
            }
            // Drops the comma after the last bet.
            str.Remove(str.Length - 1, 1);
            // Closes 或, 不 and 并 only if each was opened, which keeps the parentheses balanced.
            if (arrCurr.Count > 1) str.Append(")");
            if (this.ExpressionType == ConditionType.Exclude)
                str.Append(")");
            if (ToggleButtonZu.IsChecked.Value)
                str.Append(")");
            return new ConditionExpData(1, str.ToString(),null);
        }
        public string pass = @"\t\r\n\s";
        public string passnum = "[^0-9]+";
        /// <summary>
        /// The getter always returns an empty string; the setter only marks the expression stale.
        /// </summary>
        public string HitCount {
            get {
              

                StringBuilder sb = new StringBuilder();

                return   sb.ToString().Trim(',');

            }
            set {
                this._needUpdateExpression = true;

            }
        }

        /// <summary>
        /// Returns the digits of txt joined by commas, so "1a 2" gives "1,2"; null or empty input
        /// is treated as "0123456789".
        /// </summary>
        private string GetValue(string txt) {
            string txts = txt;
            if (string.IsNullOrEmpty(txts)) txts = "0123456789";
            txts = Regex.Replace(txts, pass, "");//过滤制表符
            string passwords = Regex.Replace(txts, passnum, "");//过滤非数字
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < passwords.Length; i++)
            {
                sb.Append(passwords[i]);
                if (i < passwords.Length - 1)
                    sb.Append(",");
            }
            return sb.ToString();
        }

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

        public event EventHandler OnAskDelete;

        public void LoadXml(XElement config) {
        }

        public XElement ToXml() {
            return new XElement("NormGroupCondition",
                  new XAttribute("ConditionTitle", this.ConditionTitle)
                , new XAttribute("IsConditionEnabled", this.IsConditionEnabled.ToString())
                , new XAttribute("GroupLuoJi", this.GroupLuoJi)
            );
        }




        /// <summary>
        /// A cancelled dialog or blank file leaves the text unchanged; otherwise the TextChanged
        /// handler parses the new text.
        /// </summary>
        private void Button_2_Import_Click(object sender, RoutedEventArgs e)
        {
            string str = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(str))
                return;
            TextEditor_2.Text = str;
        }
        private void TextEditor_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            string test = TextEditor_2.Text.ToString();

            arrCount1 = new List<string>();
        // The second replace drops every non-digit, so only the digit sequence remains.
        string passwords = Regex.Replace(Regex.Replace(test, pass, ""), passnum, "");//过滤非数字
            // Fewer digits than a single bet needs means there are no bets.
            if (passwords.Length < splitNum)
            {
                arrCount1 = new List<string>();
                Count1.Text = "共0注";
                this._needUpdateExpression = true;
                return;
            }
            var str = passwords;
            // Cuts the digits into chunks of splitNum characters, drops a trailing partial chunk
            // and keeps repeated bets only once, so non-pk10 3d text "123 456 123" gives 123 and
            // 456.
            for (int i = 0; i < str.Length; i += splitNum)
            {
                if (str.Length - i >= splitNum)
                {
                    var copy = str.Substring(i, splitNum);
                    if (!arrCount1.Contains(copy))
                    {
                        // For pk10, each two-digit pair is parsed as a number. Any pair above 10
                        // discards the whole chunk; otherwise the numbers are joined without
                        // leading zeros, so "0110" becomes "110".
                        if (Public.fenlei.ToLower().Contains("pk10"))
                        {
                            string valStr = "";
                            for (int j = 0; j < copy.Length; j += 2)
                            {
                                var tmp = copy.Substring(j, 2);
                                if (Convert.ToInt32(tmp) > 10)
                                {
                                    valStr = "";
                                    break;
                                }
                                valStr += Convert.ToInt32(tmp).ToString();
                            }

                            if (!string.IsNullOrEmpty(valStr) && !arrCount1.Contains(valStr))
                            {
                                arrCount1.Add(valStr);
                            }
                        }
                        else if (!arrCount1.Contains(copy))
                        {
                            arrCount1.Add(copy);
                        }
                    }
                }
            }
            if (arrCount1.Count > 0)
                Count1.Text = "共" + arrCount1.Count + "注";
            else
            {
                Count1.Text = "共0注";
                arrCount1 = new List<string>();

            }
            // Any text change may change Value, so the cached expression is marked stale.
            this._needUpdateExpression = true;


        }
        /// <summary>
        /// Returns null unless the dialog is confirmed with OK; otherwise returns the whole file as
        /// one string.
        /// </summary>
        private string LoadDaDiDataFromFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "导入文本文件";
            fileDialog.Filter = "文本文件|*.txt";
            string str = null;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                using (StreamReader sr = new StreamReader(fileDialog.OpenFile()))
                {
                    str = sr.ReadToEnd();
                }
            }
            return str;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Copies the raw editor text, not the parsed bets, to the clipboard.
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_2.Text);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Pastes only text data; replacing the editor text reparses it through TextChanged.
            System.Windows.IDataObject iData = System.Windows.Clipboard.GetDataObject();
            if (iData.GetDataPresent(System.Windows.DataFormats.Text))
            {
                TextEditor_2.Text = (string)iData.GetData(System.Windows.DataFormats.Text);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            TextEditor_2.Text = "";
        }

        private void ToggleButtonSha_Click(object sender, RoutedEventArgs e)
        {
            this._needUpdateExpression = true;
        }

        private void ToggleButtonSha_Click_1(object sender, RoutedEventArgs e)
        {
            this._needUpdateExpression = true;
        }
    }
}

#pragma warning restore 1591
