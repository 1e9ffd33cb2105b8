/*
 * Lets the user build and edit a list of QunInfo rows shown in DataGrid_Main, either from a
 * passed-in list or by scanning top-level Win32 windows. The window binds Data to the grid once it
 * has loaded. Button_New_Click calls QQWindows, which uses EnumWindows and turns each matching
 * window title into a checked QunInfo. The row handlers toggle IsCheck or rename the selected row,
 * and the bulk buttons set IsCheck on every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using taltanor.CP.core;

using taltanor.myThemes;


namespace taltanor
{
    /// <summary>
    /// QunEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QunEditWindow : CSWindow
    {
        /// <summary>
        /// 数据集
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<QunInfo> Data { get; set; }

        public QunEditWindow() : this(null)
        {
        }

        /// <summary>
        /// A null list gives an empty collection. Otherwise the list's items are copied into a new
        /// ObservableCollection, so later adds or removes on the caller's list don't reach Data.
        /// </summary>
        public QunEditWindow(List<QunInfo> qqQunList)
        {
            this.InitializeComponent();
            if (qqQunList != null)
            {
                this.Data = new System.Collections.ObjectModel.ObservableCollection<QunInfo>(qqQunList);
            }
            else
            {
                this.Data = new System.Collections.ObjectModel.ObservableCollection<QunInfo>();
            }
            // The grid is bound in Loaded rather than here, so the binding happens against the
            // fully built window.
            this.Loaded += new RoutedEventHandler(DataViewWindow_Loaded);
        }

        /// <summary>
        /// 窗口初探加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataViewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataGrid_Main.ItemsSource = this.Data;
        }

        /// <summary>
        /// 设置位置并激活
        /// </summary>
        /// <param name="hwnd"></param>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        public static extern void SetForegroundWindow(IntPtr hwnd);
        /// <summary>
        /// Fills the RECT with the window's screen coordinates; QQWindows derives size and position
        /// from it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetWindowTextW(IntPtr hWnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);
        /// <summary>
        /// Callback shape for EnumWindows: returning true keeps the enumeration going, and lParam
        /// carries the value given to EnumWindows.
        /// </summary>
        private delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int ShowWindow(System.IntPtr hwnd, int nCmdShow);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetClassNameW(IntPtr hWnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);



        /// <summary>
        /// Holds the windows found by the most recent scan in Button_New_Click.
        /// </summary>
        private List<WindowInfo> liQQ = new List<WindowInfo>();

        /// <summary>
        /// 点击新建按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_New_Click(object sender, RoutedEventArgs e)
        {
            liQQ.Clear();

            // Each new scan replaces the grid contents entirely; rows are created with IsCheck set
            // to true and named by window title.
            this.liQQ = this.QQWindows();
            System.Collections.ObjectModel.ObservableCollection<QunInfo> quns = new System.Collections.ObjectModel.ObservableCollection<QunInfo>();
            liQQ.ForEach(s =>
            {
                quns.Add(new QunInfo(s.title, true));
            });
            this.Data = quns;

            this.DataGrid_Main.ItemsSource = this.Data;
        }



        /// <summary>
        /// 匹配数据源。
        /// </summary>
        string regStr = "等(\\d{1,2})个会话$";

        /// <summary>
        /// Field order Left, Top, Right, Bottom matches the Win32 RECT layout that GetWindowRect
        /// writes into.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }


        /// <summary>
        /// Snapshot of one top-level window, filled inside the QQWindows callback.
        /// </summary>
        public struct WindowInfo
        {
            public IntPtr hWnd;
            public string title;
            public string className;
            public int width;
            public int height;
            public int top;
            public int left;

        }


        /// <summary>
        /// 查找QQ窗口
        /// </summary>
        private List<WindowInfo> QQWindows()
        {
            //查找QQ群
            List<WindowInfo> li_TXGuiFoundation = new List<WindowInfo>();

            List<WindowInfo> li_ChatBox_PreviewWnd = new List<WindowInfo>();

            // EnumWindows calls this delegate once per top-level window. Each window's title,
            // bounds and class name are read, and the window is sorted into one of two lists.
            EnumWindows(delegate(IntPtr hWnd, int lParam)
            {
                WindowInfo wxWndModel = new WindowInfo();
                // 获取窗口标题。
                StringBuilder temStr = new StringBuilder(256);
                // 记录窗口句柄
                wxWndModel.hWnd = hWnd;

                // 获取窗口标题。
                GetWindowTextW(hWnd, temStr, temStr.Capacity);
                wxWndModel.title = temStr.ToString();


                //结构体定义
                RECT temp = new RECT();
                //获取坐标
                GetWindowRect(hWnd, ref temp);
                wxWndModel.top = temp.Top;
                wxWndModel.left = temp.Left;
                // Size comes from the corner coordinates, e.g. Left 100 and Right 860 give width
                // 760.
                wxWndModel.width = temp.Right - temp.Left;
                wxWndModel.height = temp.Bottom - temp.Top;

                // The same StringBuilder is reused, so the class name overwrites the title text
                // already copied into the model.
                GetClassNameW(hWnd, temStr, temStr.Capacity);
                wxWndModel.className = temStr.ToString();


                if (wxWndModel.className == "ChatBox_PreviewWnd")
                {
                    li_ChatBox_PreviewWnd.Add(wxWndModel);

                }

                if (wxWndModel.className == "TXGuiFoundation")  //是否需要添加条件，根据你的情况做调整
                {
                    // Because && binds tighter than ||, a window is kept when its width is exactly
                    // 160, or when its width is 501 to 1023 with height over 500 and a title other
                    // than the excluded one, or when its title ends in the regStr pattern. For
                    // example, 760×600 qualifies and 1024×600 does not. A new Regex is built for
                    // every window tested.
                    if (wxWndModel.width == 160 || (wxWndModel.width > 500 && wxWndModel.width < 1024 && wxWndModel.height > 500 && wxWndModel.title != "腾讯网迷你版" || new System.Text.RegularExpressions.Regex(regStr).IsMatch(wxWndModel.title)))
                    {
                        li_TXGuiFoundation.Add(wxWndModel);
                    }

                }

                // ChatWnd windows are kept with no size or title test.
                if (wxWndModel.className == "ChatWnd")  //是否需要添加条件，根据你的情况做调整
                {
                    li_TXGuiFoundation.Add(wxWndModel);
                }

                return true;
            }, 0);

            // Preview windows take priority: if at least one ChatBox_PreviewWnd was seen, only
            // those are returned and the other matches are dropped.
            if (li_ChatBox_PreviewWnd.Count > 0)
            {
                return li_ChatBox_PreviewWnd;
            }
            else
            {
                return li_TXGuiFoundation;
            }
        }

        /// <summary>
        /// 批量删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            List<QunInfo> liData = new List<QunInfo>();
            // Works on a copy of the current rows; the QunInfo objects themselves are shared, so
            // clearing IsCheck changes the same rows the grid shows.
            liData = this.Data.ToList();
            liData.ForEach(t =>
            {
                t.IsCheck = false;
            });

            this.Data = new System.Collections.ObjectModel.ObservableCollection<QunInfo>(liData);
        }

        /// <summary>
        /// 编辑按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            this.Edit();
        }

        /// <summary>
        /// 列表双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_Main_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nothing is selected when the click lands outside a row, so the toggle is skipped.
            QunInfo barQQ = this.DataGrid_Main.SelectedItem as QunInfo;
            if (barQQ == null)
            {
                return;
            }
            barQQ.IsCheck = !barQQ.IsCheck;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        private void Edit()
        {
            QunInfo barQQ = this.DataGrid_Main.SelectedItem as QunInfo;
            if (barQQ == null)
            {
                CSMessageBox.Show("请先选择要编辑的QQ窗口。", "信息提示");
                return;
            }

            // The current name is offered as the default. A null, empty or whitespace-only answer
            // leaves the name unchanged.
            string str = AskTextWindow.Show("输入QQ窗口名称", "注意：这里应该输入QQ群名称或者QQ好友的名称，而不是号码。", barQQ.Name);
            if (!String.IsNullOrWhiteSpace(str))
            {
                barQQ.Name = str;
            }
        }

        /// <summary>
        /// Toggles IsCheck on the selected row in the same way as the double-click handler.
        /// </summary>
        private void DataGrid_Main_MouseDown(object sender, MouseButtonEventArgs e)
        {
            QunInfo barQQ = this.DataGrid_Main.SelectedItem as QunInfo;
            if (barQQ == null)
            {
                return;
            }
            barQQ.IsCheck = !barQQ.IsCheck;
        }

        private void Button_All_Click(object sender, RoutedEventArgs e)
        {
            List<QunInfo> liData = new List<QunInfo>();
            // Mirror of Button_Delete_Click, but it sets IsCheck to true on every row instead of
            // false.
            liData = this.Data.ToList();
            liData.ForEach(t =>
            {
                t.IsCheck = true;
            });

            this.Data = new System.Collections.ObjectModel.ObservableCollection<QunInfo>(liData);
        }

    }
}
