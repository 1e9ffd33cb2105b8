/*
 * Parses two lists of lottery entries, A and B, into deduplicated digit strings, combines them
 * with the set operation picked by one of five check boxes, and passes the result as byte lists to
 * SetAction. Each editor's TextChanged handler removes every non-digit, cuts the remaining digits
 * into entries of splitNum characters, and replaces arrlistA or arrlistB along with the shown
 * count. The clear, paste and import buttons only set editor text, so all parsing runs through
 * those handlers. Button_Click_6 reads both lists, sorts the result numerically and, under a pk10
 * play, decodes the number 10 from its shortened form before calling SetAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using taltanor.CP.app;
using taltanor.CP.core;
using System.Text.RegularExpressions;

namespace taltanor
{
    /// <summary>
    /// DaDIView.xaml 的交互逻辑
    /// </summary>
    public partial class DaDIView : UserControl, IPage
    {
        /// <summary>
        /// Deduplicated entries parsed from editor A, replaced on every text change and read by
        /// Button_Click_6. Under pk10 the numbers in an entry lose their leading zeros, so 03 and
        /// 10 are stored together as "310".
        /// </summary>
        List<string> arrlistA = new List<string>(); //列表赋值
        /// <summary>
        /// Same as arrlistA, for editor B.
        /// </summary>
        List<string> arrlistB = new List<string>(); //列表赋值

        /// <summary>
        /// Receives the combined result, with false as its first argument, each time Button_Click_6
        /// runs; nothing is sent while it is null.
        /// </summary>
        public Action<bool, List<List<byte>>> SetAction;

        List<List<byte>> _dataA;
        List<List<byte>> _dataB;
        List<List<byte>> _data;

        public string pass = @"\t\r\n\s";
        /// <summary>
        /// Removing every run of non-digits means separators never mark entries; only the width
        /// does: "12 3 456" with width 3 gives "123" and "456".
        /// </summary>
        public string passnum = @"[^0-9]+";
        /// <summary>
        /// Entries hold only digits, so the match is the whole entry and long.Parse turns it into
        /// the sort key: "012" sorts as 12.
        /// </summary>
        public string ordernum = @"\d+";
        /// <summary>
        /// Characters per entry after all non-digits are removed; set in the constructor from the
        /// play's number count.
        /// </summary>
        int splitNum = 2;
        public DaDIView(LotteryPlayType currentPlayType)
        {
            this.CurrentPlayType = currentPlayType;

            // A pk10 number takes two digits (01 to 10), so the width doubles: 后三 gives 3 under
            // taltanor and 6 under pk10.
            splitNum = this.CurrentPlayType.NumberIndexs.Count * (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10") ? 2 : 1);
           
            // splitNum is set above first, so any TextChanged raised while the editors are built
            // already uses the play's width.
            InitializeComponent();

           
        }

        public LotteryPlayType CurrentPlayType
        {
            get;
            private set;
        }

        public bool IsFrozen
        {
            get;
            set;
        }

        public void ApplyChangedGlobalInfo()
        {

        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {

        }



        public void Release()
        {

        }

        public void Reload()
        {

        }

        private void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the editors raises their TextChanged handlers, which empty both lists and counts.
            TextEditor_A.Text = "";
            TextEditor_B.Text = "";
            foreach (var check in checkAll.Children.OfType<CheckBox>()) check.IsChecked = false;
        }

        /// <summary>
        /// A cancelled dialog returns null and a blank file returns blank text; in both cases
        /// editor A keeps its current text.
        /// </summary>
        private void Button_A_Import_Click(object sender, RoutedEventArgs e)
        {
            var loadedData = LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(loadedData)) { return; }
            TextEditor_A.Text = loadedData;
        }

        private void Button_B_Import_Click(object sender, RoutedEventArgs e)
        {
            var loadedData =LoadDaDiDataFromFile();
            if (string.IsNullOrWhiteSpace(loadedData)) { return; }
            TextEditor_B.Text = loadedData; 
        }

        public void LoadData_A(List<List<byte>> data)
        {
           

        }

        public void LoadData_B(List<List<byte>> data)
        {
            
        }


        /// <summary>
        /// 读文本文件
        /// </summary>
        /// <returns></returns>
        private string LoadDaDiDataFromFile()
        {
            // Returns the whole chosen .txt file as one string, or null when the dialog is not
            // confirmed. A StreamReader given no encoding reads UTF-8 unless a byte order mark
            // says otherwise.
            var fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Title = "导入文本文件";
            fileDialog.Filter = "文本文件|*.txt";
            string loadedData = null;
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (var reader = new System.IO.StreamReader(fileDialog.OpenFile()))
                {
                    loadedData = reader.ReadToEnd();
                }
            }
            return loadedData;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the text makes TextEditor_B_TextChanged empty arrlistB and reset B_Count.
            TextEditor_B.Text = "";
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            IDataObject data = Clipboard.GetDataObject();
            // Only text content is pasted; it replaces editor B and is reparsed, while other
            // clipboard formats leave B unchanged.
            if (data.GetDataPresent(DataFormats.Text))
            {
                TextEditor_B.Text = (string)data.GetData(DataFormats.Text);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Copies B's raw text as typed, not the parsed entries.
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_B.Text);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            TextEditor_A.Text = "";
        }

        /// <summary>
        /// The clear, paste and copy handlers for editor A mirror Button_Click, Button_Click_1 and
        /// Button_Click_2 for B.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(DataFormats.Text))
            {
                TextEditor_A.Text = (string)data.GetData(DataFormats.Text);
            }
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Clipboard.SetDataObject(TextEditor_A.Text);
        }

        /// <summary>
        /// Checking any box unticks the other four, so at most one box stays ticked after a check.
        /// </summary>
        private void check1_Checked(object sender, RoutedEventArgs e)
        {
            check2.IsChecked = false;
            check3.IsChecked = false;
            check4.IsChecked = false;
            check5.IsChecked = false;
        }

        private void check2_Checked(object sender, RoutedEventArgs e)
        {
            check1.IsChecked = false;
            check3.IsChecked = false;
            check4.IsChecked = false;
            check5.IsChecked = false;
        }

        private void check3_Checked(object sender, RoutedEventArgs e)
        {
            check1.IsChecked = false;
            check2.IsChecked = false;
            check4.IsChecked = false;
            check5.IsChecked = false;
        }

        private void check4_Checked(object sender, RoutedEventArgs e)
        {
            check1.IsChecked = false;
            check2.IsChecked = false;
            check3.IsChecked = false;
            check5.IsChecked = false;
        }

        private void check5_Checked(object sender, RoutedEventArgs e)
        {
            check1.IsChecked = false;
            check2.IsChecked = false;
            check3.IsChecked = false;
            check4.IsChecked = false;
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            // The first ticked box picks the operation: check1 intersection, check2 union, check3
            // entries in exactly one list, check4 A minus B, check5 B minus A. For A {12, 34} and
            // B {34, 56}, check1 gives 34 and check3 gives 12, 56. With no box ticked this stays
            // empty, and SetAction still receives an empty list.
            List<string> arrListC = new List<string>();

            if (check1.IsChecked.Value)
            {
                arrListC = arrlistA.Intersect(arrlistB).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList();
            }
            else if (check2.IsChecked.Value)
            {
                arrListC = arrlistA.Union(arrlistB).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList();
            }
            else if (check3.IsChecked.Value)
            {
                List<string> arrListD = arrlistA.Except(arrlistB).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList(); //差集forA

                List<string> arrListE = arrlistB.Except(arrlistA).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList(); //差集forB

                // The two differences share no entry, so their union is the symmetric difference;
                // it is sorted again because Union keeps the first list's order.
                arrListC = arrListD.Union(arrListE).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList();
            }

            else if (check4.IsChecked.Value)
            {
                arrListC = arrlistA.Except(arrlistB).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList();
            }
            else if (check5.IsChecked.Value)
            {
                arrListC = arrlistB.Except(arrlistA).ToList().OrderBy(s => long.Parse(Regex.Match(s, ordernum).Value)).ToList();
            }

            // A new list is built on every run, so lists passed earlier to SetAction are not
            // changed.
            _dataA = new List<List<byte>>();

            for (int i = 0; i < arrListC.Count; i++)
            {
                List<byte> aa = new List<byte>();
                // Every character of the entry is read: "123" gives 1, 2, 3.
                for (int ak = 0; ak < arrListC[i].Length; ak++)
                {
                    if (taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10"))
                    {
                        // Under pk10 a '1' followed by '0' is read as the number 10 instead of two
                        // digits, and both characters are taken: "1023" gives 10, 2, 3.
                        if (Convert.ToByte(arrListC[i].ElementAt(ak).ToString()) == 1 && arrListC[i].Substring(ak, arrListC[i].Length - ak).Length > 1)
                        {
                            if ( arrListC[i][ak+1].ToString() == "0")
                            {
                                aa.Add(Convert.ToByte("10"));
                                ak++;
                                continue;
                            }
                        }

                        if (arrListC[i][ak].ToString() == "0")
                        {
                            aa.Add(Convert.ToByte(arrListC[i].ElementAt(ak + 1).ToString()));
                        }
                        else
                        {
                            aa.Add(Convert.ToByte(arrListC[i].ElementAt(ak).ToString()));
                        }
                    }
                    else
                    {
                        aa.Add(Convert.ToByte(arrListC[i].ElementAt(ak).ToString()));
                    }

                }
                _dataA.Add(aa);
            }
            if (SetAction != null)
            {
                SetAction(false, _dataA);
            }

        }

        private void TextEditor_A_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inStr = TextEditor_A.Text.ToString();
            arrlistA = new List<string>();
            List<string> _dcA = new List<string>();
            string inStr1 = Regex.Replace(Regex.Replace(inStr, pass, ""), passnum, "");
            // With fewer digits than one entry, the count shows 0 and arrlistA stays the empty
            // list set above.
            if (inStr1.Length < splitNum)
            {
               
                A_Count.Text = "共0注";
                return;
            }
            string inStr2 = inStr1;
            bool isPK10 = taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10");
            // Steps by splitNum and drops a trailing remainder shorter than one entry: width 3 on
            // "12345678" gives "123" and "456" and drops "78".
            for (int i = 0; i < inStr2.Length; i = i + splitNum)
            {
                string iStr = "";
                if (inStr2.Length - i >= splitNum)
                {
                    if (isPK10)
                    {
                        // Under pk10 the entry is read as two-digit numbers; splitNum is even here
                        // because the constructor doubled it.
                        iStr = inStr2.Substring(i, splitNum);
                        string istr1 = "";
                        for (int j = 0; j < iStr.Length; j+=2)
                        {
                            string istr2 = iStr.Substring(j,2);
                            // Any number above 10 discards the whole entry: "1105" is dropped
                            // because 11 > 10.
                            if (Convert.ToInt32(istr2) > 10)
                            {
                                istr1 = "";
                                break;
                            }

                            // Leading zeros are removed: "0310" becomes "310", which matches the
                            // 10-detection in Button_Click_6 when combining.
                            istr1 += Convert.ToInt32(istr2).ToString();
                        }
                        if (!string.IsNullOrEmpty(istr1))
                        {
                            _dcA.Add(istr1);
                        }
                    }
                    else
                    {
                        iStr = inStr2.Substring(i, splitNum);
                        _dcA.Add(iStr);
                    }
                }
            }
            if (_dcA.Count > 0)
            {
                // Only distinct entries are counted: "123123" with width 3 gives one entry.
                HashSet<string> hashset_inputA = new HashSet<string>(_dcA);//去掉重复
                arrlistA = hashset_inputA.ToList();
                A_Count.Text = "共" + arrlistA.Count.ToString() + "注";
            }
            else
            {
                A_Count.Text = "共0注";
            }
        }

        /// <summary>
        /// Parses editor B the same way TextEditor_A_TextChanged parses A, filling arrlistB and
        /// B_Count; arrlistB is reset both on short input and before a full parse.
        /// </summary>
        private void TextEditor_B_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inStr = TextEditor_B.Text.ToString();
            List<string> _dcA = new List<string>();

            string inStr1 = Regex.Replace(Regex.Replace(inStr, pass, ""), passnum, "");
            if (inStr1.Length < splitNum)
            {
                arrlistB = new List<string>();
                B_Count.Text = "共0注";
                return;
            }
            bool isPK10 = taltanor.CP.app.Public.fenlei.ToLower().Contains("pk10");

            arrlistB = new List<string>();

            string inStr2 = inStr1;

            for (int i = 0; i < inStr2.Length; i = i + splitNum)
            {
                string iStr = "";
                if (inStr2.Length - i >= splitNum)
                {
                    if (isPK10)
                    {
                        iStr = inStr2.Substring(i, splitNum);
                        string istr1 = "";
                        for (int j = 0; j < iStr.Length; j+=2)
                        {
                            string istr2 = iStr.Substring(j,2);
                            if (Convert.ToInt32(istr2) > 10)
                            {
                                istr1 = "";
                                break;
                            }

                            istr1 += Convert.ToInt32(istr2).ToString();
                        }
                        if (!string.IsNullOrEmpty(istr1))
                        {
                            _dcA.Add(istr1);
                        }
                    }
                    else
                    {
                        iStr = inStr2.Substring(i, splitNum);
                        _dcA.Add(iStr);
                    }
                }
            }
            if (_dcA.Count > 0)
            {
                HashSet<string> hashset_inputA = new HashSet<string>(_dcA);//去掉重复
                arrlistB = hashset_inputA.ToList();
                B_Count.Text = "共" + arrlistB.Count.ToString() + "注";
            }
            else
            {
                B_Count.Text = "共0注";
            }
        }
    }
}
