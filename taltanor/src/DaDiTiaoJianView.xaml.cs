/*
 * Lets the user enter up to six lists of bets as typed digits, turns each list into a set of
 * distinct fixed-width bets, and builds one condition expression for each list that is not empty.
 * Each editor has its own text handler. The handler strips non-digits, cuts the digits into chunks
 * of splitNum, and stores the distinct bets in its arrCount list and count label. Editors 2 to 6
 * do the cutting through GetInputList, and editor 1 repeats those steps inline. Import, paste and
 * clear buttons only set an editor's text and copy only reads it, so every list is rebuilt by its
 * text handler. GetFunctionMetadata reads the six lists with each list's exclude toggle and 组选 box
 * and nests the bets into 或, 在, 相加, 不 and 并 terms; whether Public.fenlei names a pk10 category
 * changes both how wide a bet is and how stored bets are read back.
 */
using Microsoft.Win32;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
namespace taltanor
{
    /// <summary>
    /// DaDiTiaoJianView.xaml 的交互逻辑
    /// </summary>
    public partial class DadiTiaoJianView : UserControl, IPage
    {
        public bool IsFrozen { get; set; }

        /// <summary>
        /// Set once in the constructor; its NumberIndexs decide the bet width here and the position
        /// names written by GetFunctionMetadata.
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }

        /// <summary>
        /// Raised by GetIsCheck once any of the six lists holds a bet; no method in this class sets
        /// it back to false.
        /// </summary>
        public bool IsCheck = false;


        /// <summary>
        /// Applied before passnum; passnum then removes every character outside 0-9, so the parsed
        /// text is digits only whatever this pattern matches.
        /// </summary>
        public  string pass = "\\t\\r\\n\\s";
        public  string passnum = "[^0-9]+";
        public  string ordernum = @"\d+";


        /// <summary>
        /// Only a default; the constructor overwrites it before InitializeComponent runs.
        /// </summary>
        private int splitNum = 2;
        public DadiTiaoJianView(LotteryPlayType currentPlayType)
        {
            this.CurrentPlayType = currentPlayType;
            // splitNum is the number of digits in one bet: one per number of the play type, or two
            // per number when the lottery category contains "pk10". For example, 后三玩法 under pk10
            // gives 3 * 2 = 6, so "010203" is one bet.
            splitNum = CurrentPlayType.NumberIndexs.Count * (Public.fenlei.ToLower().Contains("pk10") ? 2 : 1);

            // splitNum is computed first, so any TextChanged raised while the XAML loads already
            // chunks input with the right width.
            InitializeComponent();
        }

        /// <summary>
        /// This resets the lists and counters directly and unchecks the exclude toggles and the 组选
        /// boxes, as Reset does.
        /// </summary>
        private void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
            // The lists are replaced directly, so the counts are zero even for an editor whose
            // text is already empty and would raise no change.
            arrCount1 = new List<string>();
            arrCount2 = new List<string>();
            arrCount3 = new List<string>();
            arrCount4 = new List<string>();
            arrCount5 = new List<string>();
            arrCount6 = new List<string>();
            Count1.Text = "共0注";
            Count2.Text = "共0注";
            Count3.Text = "共0注";
            Count4.Text = "共0注";
            Count5.Text = "共0注";
            Count6.Text = "共0注";

            // Clearing the text after the lists means the text handlers also see empty input and
            // leave each list empty.
            TextEditor_1.Text = "";
            TextEditor_2.Text = "";
            TextEditor_3.Text = "";
            TextEditor_4.Text = "";
            TextEditor_5.Text = "";
            TextEditor_6.Text = "";

            Button_1.IsChecked = false;
            Button_2.IsChecked = false;
            Button_3.IsChecked = false;
            Button_4.IsChecked = false;
            Button_5.IsChecked = false;
            Button_6.IsChecked = false;

            // Unchecking the 组选 boxes and exclude toggles means the next GetFunctionMetadata
            // writes plain bets with no 不 or 并 wrapper.
            zu1.IsChecked = false;
            zu2.IsChecked = false;
            zu3.IsChecked = false;
            zu4.IsChecked = false;
            zu5.IsChecked = false;
            zu6.IsChecked = false;
        }

        public List<string> arrCount1 = new List<string>();
        /// <summary>
        /// Rebuilds arrCount1 from the whole text on every change, with the same chunking as
        /// GetInputList written inline. For example, outside pk10 with splitNum 3, "123 456\n12"
        /// filters to "12345612". That gives the bets "123" and "456"; the trailing "12" is shorter
        /// than one bet and is dropped, so the label reads 共2注.
        /// </summary>
        private void TextEditor_1_TextChanged(object sender, TextChangedEventArgs e)
        {

            string content = TextEditor_1.Text.ToString();
            arrCount1 = new List<string>();
            List<string> list = new List<string>();

            //过滤字符
            string result = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, pass, ""), passnum, "");
            //输入的长度不足一注 不处理
            if (result.Length < splitNum)
            {
                // This return skips GetIsCheck, so input shorter than one bet never changes
                // IsCheck.
                arrCount1 = new List<string>();
                Count1.Text = "共0注";
                return;
            }

            bool isPk10 = Public.fenlei.ToLower().Contains("pk10");


            string input = result;
            for (int i = 0; i < input.Length; i += splitNum)
            {
                // A final chunk shorter than splitNum fails this test and is ignored rather than
                // padded.
                if (input.Length - i >= splitNum)
                {

                    string myresult = "";
                    if (isPk10)
                    {
                        myresult = input.Substring(i, splitNum);
                        string temp = "";

                        // Each pair of digits is one pk10 number, so a bet of splitNum digits
                        // holds splitNum / 2 numbers.
                        for (int j = 0; j < myresult.Length; j += 2)
                        {
                            string sub = myresult.Substring(j, 2);
                            // Pairs can be 00 to 99 after filtering; any pair above 10 empties
                            // temp and stops, so that whole bet is left out. For example, "011203"
                            // is not added because of "12".
                            if (Convert.ToInt32(sub) > 10)
                            {
                                temp = "";
                                break;
                            }
                            else
                            {
                                // Converting and printing drops the leading zero: "01", "10", "03"
                                // are stored as "1103", which GetFunctionMetadata later splits
                                // back into 1, 10, 3.
                                temp += Convert.ToInt32(sub).ToString();
                            }

                        }

                        if (!string.IsNullOrEmpty(temp))
                        {
                            list.Add(temp);
                        }
                    }
                    else
                    {
                        myresult = input.Substring(i, splitNum);
                        list.Add(myresult);
                    }
                }
            }

            if (list.Count > 0)
            {
                // The HashSet removes repeated bets, so the label counts distinct bets only, in
                // the set's enumeration order.
                HashSet<string> set = new HashSet<string>(list);
                arrCount1 = set.ToList();
                Count1.Text = "共" + arrCount1.Count.ToString() + "注";
            }
            else
            {
                Count1.Text = "共0注";
                arrCount1 = new List<string>();
            }

            GetIsCheck();
        }

        /// <summary>
        /// Only raises the flag. Once any list has held bets, IsCheck stays true even after every
        /// list empties again, because this method never assigns false.
        /// </summary>
        private void GetIsCheck()
        {
            if (arrCount1.Count > 0 || arrCount2.Count > 0 || arrCount3.Count > 0 || arrCount4.Count > 0 || arrCount5.Count > 0 || arrCount6.Count > 0)
            {
                IsCheck = true;
            }
        }

        /// <summary>
        /// Shows a Windows Forms open dialog limited to .txt files. It returns the whole file as
        /// one string, or null when the dialog is not confirmed.
        /// </summary>
        private string LoadDaDiDataFromFile()
        {
            var fileOpenDialog = new System.Windows.Forms.OpenFileDialog();
            fileOpenDialog.Title = "导入文本文件";
            fileOpenDialog.Filter = "文本文件|*.txt";
            string result = null;
            if (fileOpenDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The using block disposes the reader and with it the stream returned by OpenFile.
                using (var file = new System.IO.StreamReader(fileOpenDialog.OpenFile()))
                {
                    result = file.ReadToEnd();
                }
            }
            return result;
        }

        public List<string> arrCount2 = new List<string>();

        /// <summary>
        /// Same steps as editor 1 but through GetInputList. The list is built before the length
        /// test, and the test throws it away when the digits are shorter than one bet.
        /// </summary>
        private void TextEditor_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            string content = TextEditor_4.Text.ToString();
            arrCount4 = new List<string>();
            List<string> list = new List<string>();

            //过滤字符
            string result = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, pass, ""), passnum, "");
            int contentLength = result.Length;

            list = GetInputList(result);
            //输入的长度不足一注 不处理
            if (contentLength < splitNum)
            {
                Count4.Text = "共0注";
                arrCount4 = new List<string>();
                return;
            }

            if (list.Count > 0)
            {
                HashSet<string> set = new HashSet<string>(list);
                arrCount4 = set.ToList();
                Count4.Text = "共" + arrCount4.Count.ToString() + "注";
            }
            else
            {
                arrCount4 = new List<string>();
                Count4.Text = "共0注";
            }
            GetIsCheck();
        }

        public List<string> arrCount3 = new List<string>();

        public List<string> arrCount4 = new List<string>();

        public List<string> arrCount5 = new List<string>();

        public List<string> arrCount6 = new List<string>();

        /// <summary>
        /// The text is replaced only when the file gave content that is not blank; a cancelled
        /// dialog returns null and leaves the editor as it was.
        /// </summary>
        private void Button_1_Import_Click(object sender, RoutedEventArgs e)
        {
            string result = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            TextEditor_1.Text = result;
        }

        /// <summary>
        /// Setting the text hands parsing to TextEditor_4_TextChanged, which rebuilds arrCount4 and
        /// its count.
        /// </summary>
        private void Button_4_Import_Click(object sender, RoutedEventArgs e)
        {
            string result = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            TextEditor_4.Text = result;
        }

        /// <summary>
        /// Emptying the text makes the editor's handler reset arrCount1 and show 共0注.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            TextEditor_1.Text = "";
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // Pastes only when the clipboard holds text; other clipboard content leaves the editor
            // unchanged.
            var idata = Clipboard.GetDataObject();
            if (idata.GetDataPresent(DataFormats.Text))
            {
                TextEditor_1.Text = (string)idata.GetData(DataFormats.Text);
            }
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            // Copies the raw editor text, including any separators the parser ignores.
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_1.Text);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var idata = Clipboard.GetDataObject();
            if (idata.GetDataPresent(DataFormats.Text))
            {
                TextEditor_4.Text = (string)idata.GetData(DataFormats.Text);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TextEditor_4.Text = "";
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_4.Text);
        }

        /// <summary>
        /// The IPage members below do no work for this view; its state lives in the editors and the
        /// six lists.
        /// </summary>
        public void Release()
        {

        }

        public void Reload()
        {

        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
        }

        public void ApplyChangedGlobalInfo()
        {

        }

        /// <summary>
        /// Same as TextEditor_4_TextChanged, for editor 5 and arrCount5.
        /// </summary>
        private void TextEditor_5_TextChanged(object sender, TextChangedEventArgs e)
        {
            string content = TextEditor_5.Text.ToString();
            arrCount5 = new List<string>();
            List<string> list = new List<string>();

            //过滤字符
            string result = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, pass, ""), passnum, "");
            int contentLength = result.Length;

            list = GetInputList(result);
            //输入的长度不足一注 不处理
            if (contentLength < splitNum)
            {
                Count5.Text = "共0注";
                arrCount5 = new List<string>();
                return;
            }

            if (list.Count > 0)
            {
                HashSet<string> set = new HashSet<string>(list);
                arrCount5 = set.ToList();
                Count5.Text = "共" + arrCount5.Count.ToString() + "注";
            }
            else
            {
                Count5.Text = "共0注";
                arrCount5 = new List<string>();
            }
            GetIsCheck();
        }

        /// <summary>
        /// Same as TextEditor_4_TextChanged, for editor 6 and arrCount6.
        /// </summary>
        private void TextEditor_6_TextChanged(object sender, TextChangedEventArgs e)
        {
            string content = TextEditor_6.Text.ToString();
            arrCount6 = new List<string>();
            List<string> list = new List<string>();

            //过滤字符
            string result = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, pass, ""), passnum, "");
            int contentLength = result.Length;

            list = GetInputList(result);
            //输入的长度不足一注 不处理
            if (contentLength < splitNum)
            {
                Count6.Text = "共0注";
                arrCount6 = new List<string>();
                return;
            }

            if (list.Count > 0)
            {
                HashSet<string> set = new HashSet<string>(list);
                arrCount6 = set.ToList();
                Count6.Text = "共" + arrCount6.Count.ToString() + "注";
            }
            else
            {
                Count6.Text = "共0注";
                arrCount6 = new List<string>();
            }
            GetIsCheck();
        }

        /// <summary>
        /// Same as TextEditor_4_TextChanged, for editor 3 and arrCount3.
        /// </summary>
        private void TextEditor_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            string content = TextEditor_3.Text.ToString();
            arrCount3 = new List<string>();
            List<string> list = new List<string>();

            //过滤字符
            string result = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, pass, ""), passnum, "");
            int contentLength = result.Length;

            list = GetInputList(result);
            //输入的长度不足一注 不处理
            if (contentLength < splitNum)
            {
                Count3.Text = "共0注";
                arrCount3 = new List<string>();
                return;
            }

            if (list.Count > 0)
            {
                HashSet<string> set = new HashSet<string>(list);
                arrCount3 = set.ToList();
                Count3.Text = "共" + arrCount3.Count.ToString() + "注";
            }
            else
            {
                Count3.Text = "共0注";
                arrCount3 = new List<string>();
            }
            GetIsCheck();
        }

        /// <summary>
        /// Same as TextEditor_4_TextChanged, for editor 2 and arrCount2.
        /// </summary>
        private void TextEditor_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            string content = TextEditor_2.Text.ToString();
            arrCount2 = new List<string>();
            List<string> list = new List<string>();

            //过滤字符
            string result = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, pass, ""), passnum, "");
            int contentLength = result.Length;

            list = GetInputList(result);
            //输入的长度不足一注 不处理
            if (contentLength < splitNum)
            {
                arrCount2 = new List<string>();
                Count2.Text = "共0注";
                return;
            }

            if (list.Count > 0)
            {
                HashSet<string> set = new HashSet<string>(list);
                arrCount2 = set.ToList();
                Count2.Text = "共" + arrCount2.Count.ToString() + "注";
            }
            else
            {
                Count2.Text = "共0注";
                arrCount2 = new List<string>();
            }
            GetIsCheck();
        }

        /// <summary>
        /// Cuts a digits-only string into bets of splitNum characters and drops a short tail. In
        /// pk10 it reads each bet as two-digit numbers, drops any bet holding a number above 10,
        /// and stores the numbers without leading zeros. For example, pk10 with splitNum 4 turns
        /// "01100103" into "110" and "13". Duplicates are kept, because callers put the result
        /// through a HashSet.
        /// </summary>
        private List<string> GetInputList(string result)
        {
            List<string> list = new List<string>();
            bool isPk10 = Public.fenlei.ToLower().Contains("pk10");

            string input = result;
            for (int i = 0; i < input.Length; i += splitNum)
            {
                if (input.Length - i >= splitNum)
                {
                    string myresult = "";
                    if (isPk10)
                    {
                        myresult = input.Substring(i, splitNum);
                        string temp = "";

                        for (int j = 0; j < myresult.Length; j += 2)
                        {
                            string sub = myresult.Substring(j, 2);
                            if (Convert.ToInt32(sub) > 10)
                            {
                                temp = "";
                                break;
                            }
                            else
                            {
                                temp += Convert.ToInt32(sub).ToString();
                            }

                        }

                        if (!string.IsNullOrEmpty(temp))
                        {
                            list.Add(temp);
                        }
                    }
                    else
                    {
                        myresult = input.Substring(i, splitNum);
                        list.Add(myresult);
                    }

                }
            }
            return list;
        }

        /// <summary>
        /// Same as the other import buttons: blank or cancelled input leaves editor 5 untouched.
        /// </summary>
        private void Button_5_Import_Click(object sender, RoutedEventArgs e)
        {
            string result = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            TextEditor_5.Text = result;
        }

        private void Button_6_Import_Click(object sender, RoutedEventArgs e)
        {
            string result = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            TextEditor_6.Text = result;
        }

        private void Button_3_Import_Click(object sender, RoutedEventArgs e)
        {
            string result = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            TextEditor_3.Text = result;
        }

        private void Button_2_Import_Click(object sender, RoutedEventArgs e)
        {
            string result = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            TextEditor_2.Text = result;
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            TextEditor_6.Text = "";
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_6.Text);
        }

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            var idata = Clipboard.GetDataObject();
            if (idata.GetDataPresent(DataFormats.Text))
            {
                TextEditor_6.Text = (string)idata.GetData(DataFormats.Text);
            }
        }

        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_2.Text);
        }

        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            var idata = Clipboard.GetDataObject();
            if (idata.GetDataPresent(DataFormats.Text))
            {
                TextEditor_2.Text = (string)idata.GetData(DataFormats.Text);
            }
        }
        private void Button_Click_11(object sender, RoutedEventArgs e)
        {
            TextEditor_2.Text = "";
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            TextEditor_3.Text = "";
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            var idata = Clipboard.GetDataObject();
            if (idata.GetDataPresent(DataFormats.Text))
            {
                TextEditor_3.Text = (string)idata.GetData(DataFormats.Text);
            }
        }

        private void Button_Click_14(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_3.Text);
        }

        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            TextEditor_5.Text = "";
        }

        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            var idata = Clipboard.GetDataObject();
            if (idata.GetDataPresent(DataFormats.Text))
            {
                TextEditor_5.Text = (string)idata.GetData(DataFormats.Text);
            }
        }

        /// <summary>
        /// Copies with the Windows Forms clipboard, while the paste buttons read the WPF clipboard.
        /// </summary>
        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_5.Text);
        }

        /// <summary>
        /// Builds one expression string per non-empty list and returns them in Data with Result set
        /// to 1; with no bets it returns the result as constructed. For example, outside pk10 with
        /// 前三 and the bets "123" and "456" and no boxes checked, it gives
        /// 或(在(相加(在(万位,1),在(千位,2),在(百位,3)),3),在(相加(在(万位,4),在(千位,5),在(百位,6)),3)).
        /// </summary>
        public ObjectResult GetFunctionMetadata(int num, int num2)
        {
            ObjectResult or = new ObjectResult(0);
            var xuanhaoItems = CoreApp.Current.CurrentLotteryInfo.NumberGroups;

            List<string> arrCountResult = new List<string>();
            // Each tuple pairs a list with its exclude toggle and 组选 box. Empty lists are left
            // out, so every tuple holds at least one bet and lists keep their order 1 to 6.
            List<Tuple<List<string>, ToggleButton, CheckBox>> arr = new List<Tuple<List<string>, ToggleButton, CheckBox>>();

            if (arrCount1.Count > 0)
            {
                arr.Add(new Tuple<List<string>, ToggleButton, CheckBox>(arrCount1, Button_1, zu1));
            }

            if (arrCount2.Count > 0)
            {
                arr.Add(new Tuple<List<string>, ToggleButton, CheckBox>(arrCount2, Button_2, zu2));
            }

            if (arrCount3.Count > 0)
            {
                arr.Add(new Tuple<List<string>, ToggleButton, CheckBox>(arrCount3, Button_3, zu3));
            }

            if (arrCount4.Count > 0)
            {
                arr.Add(new Tuple<List<string>, ToggleButton, CheckBox>(arrCount4, Button_4, zu4));
            }

            if (arrCount5.Count > 0)
            {
                arr.Add(new Tuple<List<string>, ToggleButton, CheckBox>(arrCount5, Button_5, zu5));
            }

            if (arrCount6.Count > 0)
            {
                arr.Add(new Tuple<List<string>, ToggleButton, CheckBox>(arrCount6, Button_6, zu6));
            }


            // The positions are the play type's numbers as the lottery names them, in the digit
            // order of the typed bets: 前三 gives 万位, 千位, 百位.
            List<string> currentPosition = CurrentPlayType.NumberIndexs.Select(x => CoreApp.Current.CurrentLotteryInfo.NumberInfos[x].Name).ToList();

            #region "设置结果"

            if (arr.Count > 0)
            {
                foreach (Tuple<List<string>, ToggleButton, CheckBox> item in arr)
                {
                    StringBuilder result = new StringBuilder();
                    // The exclude toggle wraps this list's whole expression in 不(...).
                    if (item.Item2.IsChecked.Value)
                    {
                        result.Append("不(");
                    }
                    // 组选 first requires the positions to hold as many distinct numbers as there
                    // are positions, for example 等于(不同数(万位,千位,百位),3). It then lets each position
                    // list every number of the bet instead of one.
                    if (item.Item3.IsChecked.Value)
                    {
                        result.Append("并(等于(不同数(").Append(currentPosition.ToSplitString(",")).Append(
                          "),").Append(currentPosition.Count).Append("),");
                    }
                    // Several bets are joined under 或; a single bet is written without it.
                    if (item.Item1.Count > 1)
                    {
                        result.Append("或(");
                    }
                    // Each bet becomes 在(相加(one 在 term per position),N), where N is the number of
                    // positions.
                    for (int i = 0; i < item.Item1.Count; i++)
                    {
                        //第1位+第2位+第3位+第4位+第5位
                        result.Append("在(");
                        result.Append("相加(");
                        for (int j = 0; j < currentPosition.Count; j++)
                        {
                            //第1位,3,2
                            result.Append("在(");
                            result.Append(currentPosition[j]);
                            result.Append(",");

                            if (Public.fenlei.ToLower().Contains("pk10"))
                            {
                                if (item.Item3.IsChecked.Value)
                                {
                                    #region "组3"
                                    // This emits each two-character number of the stored pk10 bet
                                    // as a separate value. A "1" followed by "0" is written as 10,
                                    // and a "0" writes the character after it.
                                    for (int s = 0; s < item.Item1[i].Length; s++)
                                    {
                                        // The length test keeps s + 1 inside the string before
                                        // looking for the 0 of 10.
                                        if (item.Item1[i][s].ToString() == "1" && item.Item1[i].Substring(s, item.Item1[i].Length - s).Length > 1
                                            && item.Item1[i][s + 1].ToString() == "0")
                                        {
                                            result.Append("10");
                                            s++;
                                        }
                                        else if (item.Item1[i][s].ToString() == "0")
                                        {
                                            result.Append(item.Item1[i][s + 1]);
                                            s++;
                                        }
                                        else
                                        {
                                            result.Append(item.Item1[i][s]);

                                        }
                                        if (s < item.Item1[i].Length - 1)
                                        {
                                            result.Append(",");
                                        }
                                    }

                                    #endregion
                                }
                                else
                                {
                                    // Without 组选, pk10 reads the j-th number of the stored
                                    // string as the 组选 branch reads them: "1023" gives 10, 2, 3.
                                    int k = 0;
                                    // Moves k past the first j numbers, two characters for 10 or a
                                    // leading 0 and one otherwise. For example, with "1103" and j
                                    // = 2, k goes 0, 1, 3, so the third number read is 3.
                                    for (int n = 0; n < j; n++) k += (item.Item1[i][k] == '1' && k + 1 < item.Item1[i].Length && item.Item1[i][k + 1] == '0') || item.Item1[i][k] == '0' ? 2 : 1;
                                    if (item.Item1[i][k].ToString() == "1" && item.Item1[i].Substring(k, item.Item1[i].Length - k).Length > 1
                                        && item.Item1[i][k + 1].ToString() == "0")
                                    {
                                        result.Append("10");
                                    }
                                    else if (item.Item1[i][k].ToString() == "0")
                                    {
                                        result.Append(item.Item1[i][k + 1]);
                                    }
                                    else
                                    {
                                        result.Append(item.Item1[i][k]);

                                    }
                                }
                            }
                            else
                            {
                                if (item.Item3.IsChecked.Value)
                                {
                                    #region "组3"

                                    // Outside pk10 every character is one number, so 组选 writes all
                                    // digits of the bet, for example 在(万位,1,2,3).
                                    for (int s = 0; s < item.Item1[i].Length; s++)
                                    {
                                        result.Append(item.Item1[i][s]);
                                        if (s < item.Item1[i].Length - 1)
                                        {
                                            result.Append(",");
                                        }
                                    }

                                    #endregion
                                }
                                else
                                {
                                    // Without 组选, the j-th digit of the bet is the value for the
                                    // j-th position, so bets must keep the position order of
                                    // NumberIndexs.
                                    result.Append(item.Item1[i][j]);
                                }
                            }
                            result.Append(")");
                            if (j < currentPosition.Count - 1)
                            {
                                result.Append(",");
                            }
                        }
                        result.Append(")");
                        result.Append(",");
                        // splitNum divided by the width of one number gives back the number of
                        // positions, for example 6 / 2 = 3 in pk10.
                        result.Append(splitNum / (Public.fenlei.ToLower().Contains("pk10") ? 2 : 1));
                        result.Append(")");
                        result.Append(",");
                    }
                    // Removes the comma after the last bet; every list here has at least one bet,
                    // so that comma is always present.
                    result.Remove(result.Length  - 1 , 1);

                    // All closing parentheses are alike, so closing 或, then 不, then 并 still
                    // balances the nesting opened as 不(并(...,或(.
                    if (item.Item1.Count > 1)
                    {
                        result.Append(")");
                    }
                    if (item.Item2.IsChecked.Value)
                    {
                        result.Append(")");
                    }
                    if (item.Item3.IsChecked.Value)
                    {
                        result.Append(")");
                    }
                    arrCountResult.Add(result.ToString());
                }
                #endregion
            }
            // The returned Data holds one string for each non-empty list, in list order.
            if (arrCountResult.Count > 0)
            {
                or.Result = 1;
                or.Data = arrCountResult;
            }
            return or;
        }

        /// <summary>
        /// Unlike Button_Reset_Click, this does not replace the lists itself. Clearing each
        /// editor's text leaves the text handlers to empty the lists and set the labels to 共0注.
        /// </summary>
        public void Reset()
        {
            TextEditor_1.Text = "";
            TextEditor_2.Text = "";
            TextEditor_3.Text = "";
            TextEditor_4.Text = "";
            TextEditor_5.Text = "";
            TextEditor_6.Text = "";

            Button_1.IsChecked = false;
            Button_2.IsChecked = false;
            Button_3.IsChecked = false;
            Button_4.IsChecked = false;
            Button_5.IsChecked = false;
            Button_6.IsChecked = false;

            zu1.IsChecked = false;
            zu2.IsChecked = false;
            zu3.IsChecked = false;
            zu4.IsChecked = false;
            zu5.IsChecked = false;
            zu6.IsChecked = false;
        }
    }
}
