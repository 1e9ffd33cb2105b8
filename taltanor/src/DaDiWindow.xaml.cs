/*
 * Combines two lists of number groups, A and B, into a third result list by intersection,
 * symmetric difference, A minus B or union, and shows each list in its own text editor, 1000
 * groups per page. The A and B lists come from text files parsed by GroupDataComponent, from a
 * caller through LoadData_A and LoadData_B, or from a previous result moved back into A or B. Each
 * set operation runs in the background and hands its list to UpdateResultData on the UI thread.
 * The result can then be copied to the clipboard or written to a text file in the same text
 * format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using taltanor.CP.app;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// 缩水组窗体
    /// </summary>
    public partial class DaDiWindow : CSWindow
    {

        /// <summary>
        /// Each inner list is one group of numbers; _data_A and _data_B are the two inputs and
        /// _data is the last set-operation result, with null meaning nothing is loaded.
        /// </summary>
        List<List<byte>> _data_A;
        List<List<byte>> _data_B;
        List<List<byte>> _data;

        /// <summary>
        /// 获取当前彩种玩法
        /// </summary>
        public LotteryPlayType CurrentPlayType { get; private set; }

        /// <summary>
        /// 创建获取组号窗体
        /// </summary>
        public DaDiWindow() : this(null)
        {

        }

        /// <summary>
        /// 使用玩法类型创建获取组号窗体
        /// </summary>
        public DaDiWindow(LotteryPlayType playType)
        {
            InitializeComponent();

            // May be null when the parameterless constructor is used; it is passed unchanged to
            // GroupDataComponent for both parsing and formatting.
            CurrentPlayType = playType;
        }


        /// <summary>
        /// 装载A区大底数据
        /// </summary>
        public void LoadData_A(List<List<byte>> data)
        {
            // The list is stored, not copied, so later changes by the caller show up on the next
            // page refresh.
            _data_A = data;

            //更新结果
            if (_data_A != null)
            {
                // Rounds up to whole pages of 1000, e.g. 2500 groups give (2500 + 999) / 1000 = 3
                // pages and 1000 give exactly 1.
                PageController_Result_A.PageCount = (_data_A.Count + 999) / 1000;
                TextBlock_DadiCount_A.Text = _data_A.Count.ToString() + " 组号码";
            }
            else
            {
                PageController_Result_A.PageCount = 0;
                TextBlock_DadiCount_A.Text = "";
            }

            // The page handler ignores its arguments, so it is called directly with nulls to
            // redraw the editor from the new list.
            PageController_Result_A_PageChanged(null, null);
        }



        /// <summary>
        /// 装载B区大底数据
        /// </summary>
        public void LoadData_B(List<List<byte>> data)
        {
            // Same steps as LoadData_A, applied to the B list, its pager and its count label.
            _data_B = data;

            //更新结果
            if (_data_B != null)
            {
                PageController_Result_B.PageCount = (_data_B.Count + 999) / 1000;
                TextBlock_DadiCount_B.Text = _data_B.Count.ToString() + " 组号码";
            }
            else
            {
                PageController_Result_B.PageCount = 0;
                TextBlock_DadiCount_B.Text = "";
            }

            PageController_Result_B_PageChanged(null, null);
        }


        /// <summary>
        /// 更新结果数据
        /// </summary>
        private void UpdateResultData(List<List<byte>> data)
        {
            // Same paging and label logic as the two input lists, applied to the result pane.
            _data = data;

            //更新结果
            if (_data != null)
            {
                PageController_Result.PageCount = (_data.Count + 999) / 1000;
                TextBlock_DadiCount.Text = _data.Count.ToString() + " 组号码";
            }
            else
            {
                PageController_Result.PageCount = 0;
                TextBlock_DadiCount.Text = "";
            }

            PageController_Result_PageChanged(null, null);
        }

        /// <summary>
        /// 读取大底文本数据
        /// </summary>
        private string LoadDaDiDataFromFile()
        {
            // A WinForms dialog is used from this WPF window; the whole file is read into memory
            // as one string.
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Title = "选择大底数据文件";

            string data = null;

            if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (StreamReader reader = new StreamReader(op.OpenFile()))
                {
                    data = reader.ReadToEnd();
                }
            }

            // Null when the dialog is cancelled, which the import handlers treat the same as an
            // empty file.
            return data;
        }

        /// <summary>
        /// 获取结果数据
        /// </summary>
        /// <returns></returns>
        private string GetResultDataString()
        {
            // Unlike the page handlers, this formats every group, from index 0 to Count, for copy
            // and export.
            var groupDatas = _data;
            if (groupDatas == null || groupDatas.Count == 0)
            {
                return "";
            }

            int startIndex = 0;
            int resultCount = groupDatas.Count;

            return GroupDataComponent.GetGroupData(groupDatas, startIndex, resultCount, CurrentPlayType).ToString();
        }

        /// <summary>
        /// 表示判断当前的大底数据是否存在提供的数据
        /// </summary>
        private bool DataContains(List<List<byte>> dataSource, List<byte> dataItem)
        {
            // Linear scan that returns true at the first source group whose values all equal those
            // of dataItem at the same positions; an empty source gives false.
            foreach (List<byte> item in dataSource)
            {
                bool eq = true;
                // Only the source group's length is walked, so dataItem must be at least that
                // long; e.g. source [1,2] against dataItem [1,2,3] counts as a match.
                for (int i = 0; i < item.Count; i++)
                {
                    if (item[i] != dataItem[i])
                    {
                        eq = false;
                        break;
                    }
                }
                if (eq)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 交集
        /// </summary>
        private void Button_QiuJiaoJi_Click(object sender, RoutedEventArgs e)
        {
            // Both lists must hold data before any set operation starts; the other three
            // operations repeat this check.
            if (_data_A == null || _data_A.Count == 0)
            {
                CSMessageBox.Show("A区大底的数据不能为空！");
                return;
            }
            if (_data_B == null || _data_B.Count == 0)
            {
                CSMessageBox.Show("B区大底的数据不能为空！");
                return;
            }

            // The comparison runs on a thread-pool thread through Task.Run. The
            // UI is only touched again inside Dispatcher.BeginInvoke, since WPF controls may only
            // be used on their own thread.
            var action = new Action(delegate
            {
                //求重复项
                var datas = new List<List<byte>>();
                // Each A group is checked against all of B, so the cost is |A| times |B|
                // comparisons; a group repeated in A is kept once per repeat if B holds it.
                foreach (List<byte> item in _data_A)
                {
                    if (DataContains(_data_B, item))
                    {
                        datas.Add(item);
                    }
                }

                Dispatcher.BeginInvoke(new Action(delegate
                {
                    UpdateResultData(datas);

                    this.ProgressIndicatorMain.IsIndicating = false;
                }), System.Windows.Threading.DispatcherPriority.Normal);
            });

            // The busy indicator is switched on before the task starts and only switched off in
            // the dispatcher callback after the result is shown.
            this.ProgressIndicatorMain.IsIndicating = true;
            System.Threading.Tasks.Task.Run(action);
        }

        /// <summary>
        /// 差集（混合）
        /// </summary>
        private void Button_QuJiaoJi_Click(object sender, RoutedEventArgs e)
        {
            if (_data_A == null || _data_A.Count == 0)
            {
                CSMessageBox.Show("A区大底的数据不能为空！");
                return;
            }
            if (_data_B == null || _data_B.Count == 0)
            {
                CSMessageBox.Show("B区大底的数据不能为空！");
                return;
            }

            var action = new Action(delegate
            {
                //求非重复项
                var datas = new List<List<byte>>();
                // Groups of A missing from B come first, followed by groups of B missing from A.
                foreach (List<byte> item in _data_A)
                {
                    if (!DataContains(_data_B, item))
                    {
                        datas.Add(item);
                    }
                }
                foreach (List<byte> item in _data_B)
                {
                    if (!DataContains(_data_A, item))
                    {
                        datas.Add(item);
                    }
                }

                Dispatcher.BeginInvoke(new Action(delegate
                {
                    UpdateResultData(datas);
                    this.ProgressIndicatorMain.IsIndicating = false;
                }), System.Windows.Threading.DispatcherPriority.Normal);
            });

            this.ProgressIndicatorMain.IsIndicating = true;
            System.Threading.Tasks.Task.Run(action);
        }

        /// <summary>
        /// 求差集（A-B）
        /// </summary>
        private void Button_QiuChaJi_Click(object sender, RoutedEventArgs e)
        {
            if (_data_A == null || _data_A.Count == 0)
            {
                CSMessageBox.Show("A区大底的数据不能为空！");
                return;
            }
            if (_data_B == null || _data_B.Count == 0)
            {
                CSMessageBox.Show("B区大底的数据不能为空！");
                return;
            }

            var action = new Action(delegate
            {
                //求A区独有项
                var datas = new List<List<byte>>();
                // Only groups of A not found in B are kept, with their order and any repeats from
                // A.
                foreach (List<byte> item in _data_A)
                {
                    if (!DataContains(_data_B, item))
                    {
                        datas.Add(item);
                    }
                }

                Dispatcher.BeginInvoke(new Action(delegate
                {
                    UpdateResultData(datas);
                    this.ProgressIndicatorMain.IsIndicating = false;
                }), System.Windows.Threading.DispatcherPriority.Normal);
            });

            this.ProgressIndicatorMain.IsIndicating = true;
            System.Threading.Tasks.Task.Run(action);
        }

        /// <summary>
        /// 并集
        /// </summary>
        private void Button_QiuBingJi_Click(object sender, RoutedEventArgs e)
        {
            if (_data_A == null || _data_A.Count == 0)
            {
                CSMessageBox.Show("A区大底的数据不能为空！");
                return;
            }
            if (_data_B == null || _data_B.Count == 0)
            {
                CSMessageBox.Show("B区大底的数据不能为空！");
                return;
            }

            var action = new Action(delegate
            {
                //求合并项
                var datas = new List<List<byte>>();
                // Checking against the list being built removes repeats inside A and inside B as
                // well as between them, so each distinct group appears once, A's groups first.
                foreach (List<byte> item in _data_A)
                {
                    if (!DataContains(datas, item))
                    {
                        datas.Add(item);
                    }
                }
                foreach (List<byte> item in _data_B)
                {
                    if (!DataContains(datas, item))
                    {
                        datas.Add(item);
                    }
                }

                Dispatcher.BeginInvoke(new Action(delegate
                {
                    UpdateResultData(datas);
                    this.ProgressIndicatorMain.IsIndicating = false;
                }), System.Windows.Threading.DispatcherPriority.Normal);
            });

            this.ProgressIndicatorMain.IsIndicating = true;
            System.Threading.Tasks.Task.Run(action);
        }

        /// <summary>
        /// 从文件载入A区大底
        /// </summary>
        private void Button_A_Import_Click(object sender, RoutedEventArgs e)
        {
            string text = LoadDaDiDataFromFile();

            //如果未选择文件
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // A null return means the text could not be parsed; the current A list is left
            // unchanged in that case.
            var data = GroupDataComponent.ParseGroupData(text, CurrentPlayType);
            if (data == null)
            {
                CSMessageBox.Show("文件中的数据格式错误！建议文件中的数据格式尽量跟缩水组号中的结果格式一致。");
                return;
            }
            LoadData_A(data);
        }

        /// <summary>
        ///  从文件载入B区大底
        /// </summary>
        private void Button_B_Import_Click(object sender, RoutedEventArgs e)
        {
            string text = LoadDaDiDataFromFile();

            //如果未选择文件
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // Same parsing as the A import; a failure leaves the B list as it was.
            var data = GroupDataComponent.ParseGroupData(text, CurrentPlayType);
            if (data == null)
            {
                CSMessageBox.Show("文件中的数据格式错误！建议文件中的数据格式尽量跟缩水组号中的结果格式一致。");
                return;
            }
            LoadData_B(data);
        }


        /// <summary>
        /// 结果数据导出
        /// </summary>
        private void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog op = new System.Windows.Forms.SaveFileDialog();
            op.FileName = CoreApp.Current.AppName + "_组号数据";
            op.Filter = "文本文档(*.txt)|*.txt";
            // The file name is chosen before the result is checked, so an empty result shows a
            // message only after the dialog closes and no file is written.
            if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string result = this.GetResultDataString();

                if (string.IsNullOrEmpty(result))
                {
                    CSMessageBox.Show("没有任何数据！");
                    return;
                }

                // StreamWriter with just a path replaces any existing file rather than appending.
                using (StreamWriter writer = new StreamWriter(op.FileName))
                {
                    writer.Write(result);
                }
            }
        }

        /// <summary>
        /// 结果数据复制
        /// </summary>
        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            string result = this.GetResultDataString();

            if (string.IsNullOrEmpty(result))
            {
                CSMessageBox.Show("没有任何数据！");
                return;
            }

            try
            {
                // The text is kept on the clipboard after the application exits, and the call
                // retries 3 times, 100 ms apart, if the clipboard is busy.
                System.Windows.Forms.Clipboard.SetDataObject(result, true, 3, 100);
            }
            catch (Exception ex)
            {
                // Reached when all retries fail or the call throws for another reason; the result
                // is left untouched.
                CSMessageBox.Show("复制失败：剪贴板被其他线程或应用程序占用。\n" + ex.Message, "信息提示", null, CSMesType.Error);
            }
        }

        private void Button_ToA_Click(object sender, RoutedEventArgs e)
        {
            // The result must be passed on before it is cleared, since UpdateResultData(null) sets
            // _data to null.
            LoadData_A(_data);
            UpdateResultData(null);
        }

        private void Button_ToB_Click(object sender, RoutedEventArgs e)
        {
            // Same move as for A: the result becomes the B list and the result pane is emptied.
            LoadData_B(_data);
            UpdateResultData(null);
        }



        private void PageController_Result_A_PageChanged(object sender, PageChangedEventArgs e)
        {
            var groupDatas = _data_A;
            var textEditor = this.TextEditor_A;
            var pageController = this.PageController_Result_A;
            if (groupDatas != null && groupDatas.Count != 0)
            {
                // For page 3 of 2500 groups, startIndex is 2000 and resultCount is min(2500, 3000)
                // = 2500, so GetGroupData receives an end index, not a count.
                int startIndex = (pageController.CurrentPage - 1) * 1000;
                int resultCount = groupDatas.Count < startIndex + 1000 ? groupDatas.Count : startIndex + 1000;

                StringBuilder resultDatacontainer = GroupDataComponent.GetGroupData(groupDatas, startIndex, resultCount, CurrentPlayType);

                textEditor.Text = resultDatacontainer.ToString();
            }
            else
            {
                textEditor.Text = "";
            }

        }


        private void PageController_Result_B_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Same paging steps as the A pane, using the B list, editor and pager.
            var groupDatas = _data_B;
            var textEditor = this.TextEditor_B;
            var pageController = this.PageController_Result_B;
            if (groupDatas != null && groupDatas.Count != 0)
            {
                int startIndex = (pageController.CurrentPage - 1) * 1000;
                int resultCount = groupDatas.Count < startIndex + 1000 ? groupDatas.Count : startIndex + 1000;

                StringBuilder resultDatacontainer = GroupDataComponent.GetGroupData(groupDatas, startIndex, resultCount, CurrentPlayType);

                textEditor.Text = resultDatacontainer.ToString();
            }
            else
            {
                textEditor.Text = "";
            }

        }

        private void PageController_Result_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Same paging steps, used for the result pane after every set operation, move or
            // clear.
            var groupDatas = _data;
            var textEditor = this.TextEditor_Data;
            var pageController = this.PageController_Result;
            if (groupDatas != null && groupDatas.Count != 0)
            {
                int startIndex = (pageController.CurrentPage - 1) * 1000;
                int resultCount = groupDatas.Count < startIndex + 1000 ? groupDatas.Count : startIndex + 1000;

                StringBuilder resultDatacontainer = GroupDataComponent.GetGroupData(groupDatas, startIndex, resultCount, CurrentPlayType);

                textEditor.Text = resultDatacontainer.ToString();
            }
            else
            {
                textEditor.Text = "";
            }
        }



    }


}
