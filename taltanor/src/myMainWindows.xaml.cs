/*
 * Hosts the main lottery window. The constructor shows the lottery name and queues LoadData onto
 * the UI dispatcher. LoadData logs a LotteryClient in and checks the network, then LoadedData
 * creates shared windows, subscribes to the client's managers and opens the first tab. Tabs in
 * TabControl_Main are found by their header text, and each tab gets its page only when it is first
 * selected, in LoadCurSelectedPage; after that, only the selected page stays unfrozen. Manager
 * change events reach every tab's IPage through NotifyChangedGlobalInfo. Plan pages and alarm
 * windows pass group conditions to the 缩水组号 page by switching to that tab and finding it by its
 * child's type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.Messenger;
using taltanor.myThemes;


namespace taltanor
{
    /// <summary>
    /// myMainWindows.xaml 的交互逻辑
    /// </summary>
    public partial class myMainWindows : CSWindow
    {

        /// <summary>
        /// P/Invoke into wininet, called with both arguments 0; LoadData stops loading and closes
        /// the window when this reports no connection.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]

        private static extern bool InternetGetConnectedState(int Description, int ReservedValue);
        /// <summary>
        /// 判断网络是否已连接
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectInternet()
        {
            return InternetGetConnectedState(0, 0);
        }

        /// <summary>
        /// Created in LoadData on the UI thread with the app's tick interval and passed to
        /// CoreApp.Current.Login.
        /// </summary>
        LotteryClient _lotteryClient;
        SelectMain _selectMain;
        /// <summary>
        /// Passed unchanged as the last argument to both GroupConditionTransfer calls that build
        /// conditions for the 缩水组号 page.
        /// </summary>
        private bool _isPro = true;
        bool? _isLoaded = false;

        /// <summary>
        /// Stays false until LoadFirstPage has added the initial tabs, so
        /// TabControl_Main_SelectedItemChanged ignores selection changes raised while the tab list
        /// is being built.
        /// </summary>
        bool _isPageListLoaded = false;

        /// <summary>
        /// Whitelist of tab headers that LoadFirstPage may open; its first entry is the default
        /// page used when no page list is given. Headers must match the case labels in
        /// LoadCurSelectedPage and setTab exactly, because tabs are found by comparing header
        /// strings.
        /// </summary>
        List<string> _validPages = new List<string> { "计划追号", "计划验证", "缩水组号", "实用工具", "综合分析", "冷热分析", "遗漏分析", "指标走势", "指标统计", "指标遗漏", "云端计划" };

        /// <summary>
        /// Raises NewAlarm, which opens an alarm notice window wired to add its alarms to the 缩水组号
        /// page.
        /// </summary>
        LotteryAlarmManager _alarmManager;

        private bool mybool = true;
        /// <summary>
        /// Sent as the yzxx query value by httpAPIOnline and replaced by the second field of a
        /// reply in myweb_DownloadStringCompleted.
        /// </summary>
        string uri = "";
        string ip = "";
        string usid = "";
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        System.Windows.Threading.DispatcherTimer disc = new System.Windows.Threading.DispatcherTimer();
        System.Windows.Threading.DispatcherTimer alertTimer = new System.Windows.Threading.DispatcherTimer();
        DateTime openTime;
        int nextTime = 0;
        /// <summary>
        /// Set in LoadedData; separate from the DataViewWindow kept in Public.mydvw.
        /// </summary>
        DataViewWindow mydk;
        /// <summary>
        /// The SysSettingWindow created in LoadedData; xtsz_PreviewMouseLeftButtonDown shows this
        /// same instance each time, so it is null until LoadedData has run.
        /// </summary>
        SysSettingWindow myxt;
        public myMainWindows(SelectMain selectMain, string name)
        {
            // InitializeComponent must come first so that czName and the tab controls exist before
            // the try block uses them.
            InitializeComponent();
            try
            {
                this._selectMain = selectMain;
                this.IsToolIconVisible = false;

                // Public.cName also names the settings file that ReStart deletes, so it must be
                // set before ReStart can run.
                Public.cName = name;

                // The thread does no work of its own: LoadData only queues a delegate onto this
                // window's dispatcher, so all loading still runs on the UI thread after the
                // constructor returns.
                var t1 = new System.Threading.Thread(LoadData);
                t1.IsBackground = true;

                czName.Text = CoreApp.Current.CurrentLotteryInfo.Name;
                t1.Start();

                // Other code can cover the window with its mask by sending "ShowWindow";
                // "CloseWindow", registered in finally, removes it again.
                Messenger.Messenger.Messengers.Register("ShowWindow", new Action(ShowMask));
            }
            catch (Exception)
            {
                // Any exception while reading the current lottery info ends the process after this
                // message.
                CSMessageBox.Show("加载彩种信息失败，请联系管理员！", "信息提示");
                Environment.Exit(0);
            }
            finally
            {
                Messenger.Messenger.Messengers.Register("CloseWindow", new Action(HideMask));
            }
        }

        /// <summary>
        /// 数据加载
        /// </summary>
        void LoadData()
        {
            // BeginInvoke queues the work without waiting, so this runs once the UI thread is
            // free, after the constructor has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Public.UpdateStatus = 0;
                // ReStart and OnCheckDataAction are handed over as actions here, so neither can be
                // triggered before LoadData has run.
                InitializationAction = this.ReStart;
                CheckDataAction = OnCheckDataAction;

                _lotteryClient = new LotteryClient(System.Convert.ToInt32(CoreApp.Current.AppTimerTickInterval));

                CoreApp.Current.Login(_lotteryClient);

                _alarmManager = new LotteryAlarmManager();
                // The alarm handler is attached before the network check, so it is already in
                // place even when the check fails and the window closes.
                _alarmManager.NewAlarm += _alarmManager_NewAlarm;

                if (!IsConnectInternet())
                {
                    CSMessageBox.Show("网络未连接，请检查后重试", "信息提示");
                    // Close goes through OnClosing; if the user declines to exit, the window stays
                    // open but returns here without LoadedData, so no tabs are built.
                    this.Close();
                    return;
                }
                _isLoaded = true;

                this.Title = CoreApp.Current.CurrentLotteryInfo.Name;
                LoadedData();
            }));
        }

        /// <summary>
        /// Swaps the icon and title for the tool icons; it runs after the first page has loaded and
        /// again after every global change notice.
        /// </summary>
        public void DataLoaded()
        {
            IsIconVisible = false;
            IsTitleVisible = false;
            IsToolIconVisible = true;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first T whose Name equals
        /// childName, or the first T of any name when childName is null or empty. When a child is a
        /// T but its name does not match, the search does not go into that child's own children.
        /// Returns null for a null parent or when nothing matches.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
             where T : DependencyObject
        {
            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                // Only children that are not T are searched further down; a match found in their
                // subtree stops the loop at once.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }


        /// <summary>
        /// 访问网址
        /// </summary>
        void httpAPIOnline(object stata)
        {
            // Builds a GET request from CoreApp.Current.ApiUrl with the ip, usid and uri fields as
            // query values. The reply is handled asynchronously in myweb_DownloadStringCompleted.
            WebClient myweb = new WebClient();
            myweb.Encoding = Encoding.UTF8; //设置编码
            myweb.DownloadStringCompleted += new DownloadStringCompletedEventHandler(myweb_DownloadStringCompleted);
            myweb.DownloadStringAsync(new Uri(CoreApp.Current.ApiUrl + "?IP=" + ip + "&MachCode=" + usid + "&yzxx=" + uri)); //要访问的页面


        }
        /// <summary>
        /// Strips brackets and double quotes from the reply, then splits it on commas. With at
        /// least two fields: a positive first field always replaces uri with the second field.
        /// Otherwise, the part after the first '/' in the second field is parsed as a date, and uri
        /// is replaced only when uri is empty or that date is more than two minutes in the past.
        /// Failed downloads and one-field replies leave uri unchanged.
        /// </summary>
        void myweb_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                string lastTime = e.Result;
                string[] ts = lastTime.Replace("[", "").Replace("]", "").Replace("\"", "").Split(',');
                if (ts.Length > 1)
                {
                    string[] datatime = ts[1].Split('/');
                    // Convert.ToInt32 and Convert.ToDateTime throw on text they cannot parse, and
                    // datatime[1] needs a '/' in the second field; any of these exceptions is
                    // thrown inside this completion handler.
                    if (Convert.ToInt32(ts[0]) > 0)
                    {
                        uri = ts[1];
                    }
                    else
                    {
                        DateTime datettime = Convert.ToDateTime(datatime[1]);
                        if (!string.IsNullOrEmpty(uri))
                        {
                            if (datettime.AddMinutes(2) < DateTime.Now)
                            {
                                uri = ts[1];
                            }
                        }
                        else
                        {
                            uri = ts[1];
                        }
                    }

                }
            }
        }

        private void CSWindow_Loaded(object sender, RoutedEventArgs e)
        {


        }



        /// <summary>
        /// Creates the shared windows before subscribing to the manager events and before
        /// LoadFirstPage, so later page code can use Public.mydvw, Public.mypm and myxt.
        /// </summary>
        private void LoadedData()
        {
            //加载数据视图
            Public.mydvw = new DataViewWindow();
            //计划追号
            Public.mypm = new PlanNumber();

            mydk = new DataViewWindow();
            //系统设置
            SysSettingWindow sws = new SysSettingWindow();
            // The settings window is owned by the application's main window rather than by this
            // window.
            sws.Owner = System.Windows.Application.Current.MainWindow;
            myxt = sws;


            // Each manager event below passes its own GlobalInfoType to NotifyChangedGlobalInfo;
            // update errors instead show a message box.
            CoreApp.CurApp.CurClient.DataManager.DataSourceChanged += DataManager_DataSourceChanged;
            CoreApp.CurApp.CurClient.NormManager.NormsCollectionChanged += NormManager_NormsCollectionChanged;
            CoreApp.CurApp.CurClient.NormManager.PlansCollectionChanged += NormManager_PlansCollectionChanged;
            CoreApp.CurApp.CurClient.NormManager.ReportsCollectionChanged += NormManager_ReportsCollectionChanged;
            CoreApp.CurApp.CurClient.CloudPlanManager.CloudPlanChanged += CloudPlanManager_CloudPlanChanged;
            CoreApp.CurApp.CurClient.TermPlanManager.TermPlanChanged += TermPlanManager_TermPlanChanged;
            CoreApp.CurApp.CurClient.DataManager.DataUpdateError += DataManager_DataUpdateError;

            LoadFirstPage();

            _isLoaded = true;
        }


        /// <summary>
        /// Stops the timer on its first tick, so each Start gives at most one tick.
        /// </summary>
        private void AlertTimer_Tick(object sender, EventArgs e)
        {
            alertTimer.Stop();
        }


        /// <summary>
        /// Ends the busy state first. A null ret counts as success; any Result other than 1 shows
        /// ret.Remarks as an error. The first page is loaded in both cases.
        /// </summary>
        private void FirstUpdateDataCallback(ObjectResult ret)
        {
            CoreApp.Current.RaiseEndBusy(this, 0, null);

            if (ret != null && ret.Result != 1)
            {
                CSMessageBox.Show(ret.Remarks, "错误提示", this, CSMesType.Error);
            }
            LoadFirstPage();
        }
        /// <summary>
        /// 加载首页
        /// </summary>
        private void LoadFirstPage()
        {
            // The page list has the form "open pages:selected page", with the open pages separated
            // by commas. Here it starts empty, so the default becomes "计划追号:计划追号". Splitting on
            // ':' keeps "计划追号", and splitting that on ',' gives a single page to open.
            string pagesFromLocal = "";

            if (string.IsNullOrWhiteSpace(pagesFromLocal))
            {
                pagesFromLocal = _validPages[0] + ":" + _validPages[0];
            }

            string[] localPages = pagesFromLocal.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string pageName in localPages)
            {
                // Names not in _validPages are skipped, so no tab is opened for them.
                if (_validPages.Contains(pageName))
                {
                    CSMainTabItem item = new CSMainTabItem()
                    {
                        Header = pageName,
                        CloseButtonVisibility = System.Windows.Visibility.Visible
                    };

                    if (pageName == "计划追号")
                    {

                        item.IsSelected = true;
                    }

                    TabControl_Main.Items.Add(item);
                }
            }


            // The selection is cleared so that LoadFirstPage_Delay finds nothing selected and
            // makes the real first selection itself.
            TabControl_Main.SelectedItem = null;

            // Set only after the tabs exist; from here on, selection changes create pages through
            // LoadCurSelectedPage.
            _isPageListLoaded = true;

            LoadFirstPage_Delay("计划追号");
        }

        public void ShowMask()
        {
            IsMask = System.Windows.Visibility.Visible;
        }

        public void HideMask()
        {
            IsMask = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Prepares the 计划追号 page and selects selectPageName if nothing is selected yet. It may
        /// then open the trial notice and finally shows the tool icons. Returns without doing
        /// anything when there is no current client.
        /// </summary>
        private void LoadFirstPage_Delay(string selectPageName)
        {
            if (CoreApp.CurApp.CurClient == null)
            {
                return;
            }

            // "团队计划" is not in _validPages, so after LoadFirstPage this lookup finds nothing and
            // the else branch runs.
            CSMainTabItem item = TabControl_Main.Items.FirstOrDefault(x => x.Header.ToString() == "团队计划") as CSMainTabItem;
            if (item != null)
            {
                if (TabControl_Main.SelectedItem == null)
                {
                    item = TabControl_Main.Items.FirstOrDefault(x => x.Header.ToString() == selectPageName) as CSMainTabItem;
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }

                    TabControl_Main.IsStartMenuContentOpened = false;
                }
            }
            else
            {
                item = TabControl_Main.Items.FirstOrDefault(x => x.Header.ToString() == "计划追号") as CSMainTabItem;
                if (item != null)
                {
                    // The 计划追号 page is created here, before any selection, and wired to
                    // _dataPlanPage_SendGroupExpression. When that tab is later selected,
                    // LoadCurSelectedPage sees a child already there and does not create a second
                    // one.
                    if (item.Child == null)
                    {
                        DataPlanPage dataPlanPage = new DataPlanPage();
                        Public.dataplan = dataPlanPage;
                        dataPlanPage.SendGroupExpression += _dataPlanPage_SendGroupExpression;
                        item.Child = dataPlanPage;
                    }
                }

                if (TabControl_Main.SelectedItem == null)
                {
                    // Selecting the tab raises SelectedItemChanged; because _isPageListLoaded is
                    // now true, LoadCurSelectedPage syncs tabTool and the frozen state.
                    item = TabControl_Main.Items.FirstOrDefault(x => x.Header.ToString() == selectPageName) as CSMainTabItem;
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }

                    TabControl_Main.IsStartMenuContentOpened = false;
                }
            }

            // A negative ServiceState queues the modal trial notice with BeginInvoke, so it opens
            // after the current work on the UI thread has finished.
            if (CoreApp.CurApp.CurClient.ServiceState < 0)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Window window = new TrySoftNoticeWindow();
                        window.Owner = this;
                        window.ShowDialog();
                    }));
            }

            // Dispatcher.Invoke runs DataLoaded on the UI thread and waits for it; called from the
            // UI thread, it runs straight away.
            this.Dispatcher.Invoke(new Action(() =>
            {
                DataLoaded();
            }));
        }

        /// <summary>
        /// 计划追号
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each side-menu handler opens or switches to its tab through ShowPage.
            ShowPage("计划追号");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 显示指定名称的页面
        /// </summary>
        /// <param name="pageName"></param>
        private void ShowPage(string pageName)
        {
            //获取其是否已经存在，存在则切换，否则创建

            CSMainTabItem item = TabControl_Main.Items.FirstOrDefault(x => x.Header.ToString() == pageName) as CSMainTabItem;
            // A missing tab is added with no page; the page itself is created when the selection
            // change reaches LoadCurSelectedPage.
            if (item == null)
            {
                item = new CSMainTabItem()
                {
                    Header = pageName,
                    CloseButtonVisibility = System.Windows.Visibility.Visible
                };

                TabControl_Main.Items.Add(item);
            }

            item.IsSelected = true;

            // Reload runs only when the tab already holds an IPage at this point, such as when
            // switching back to a page opened earlier.
            var page = item.Child as IPage;
            if (page != null)
            {
                page.Reload();
            }

            // Closing the start menu also makes UpdatePagesFrozenState run through
            // StartMenuContentOpeneChanged.
            TabControl_Main.IsStartMenuContentOpened = false;
        }

        /// <summary>
        /// 缩水组号
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            ShowPage("缩水组号");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 综合分析
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            ShowPage("综合分析");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 冷热分析
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_3(object sender, MouseButtonEventArgs e)
        {
            ShowPage("冷热分析");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 遗漏分析
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_4(object sender, MouseButtonEventArgs e)
        {
            ShowPage("遗漏分析");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 指标走势
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_5(object sender, MouseButtonEventArgs e)
        {
            ShowPage("指标走势");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 指标统计
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_6(object sender, MouseButtonEventArgs e)
        {
            ShowPage("指标统计");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        /// <summary>
        /// 指标遗漏
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_7(object sender, MouseButtonEventArgs e)
        {
            ShowPage("指标遗漏");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }
        /// <summary>
        /// 计划验证
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_9(object sender, MouseButtonEventArgs e)
        {
            ShowPage("计划验证");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));
        }

        private void Border_PreviewMouseLeftButtonDown_10(object sender, MouseButtonEventArgs e)
        {
            ShowPage("实用工具");
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#00F3F4F6"), 0));
            linearGradientBrush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FFCED2D6"), 1));

        }

        /// <summary>
        /// 工具箱
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_8(object sender, MouseButtonEventArgs e)
        {
            // Opens a new DataNormEditWindow modally on each click, owned by this window.
            Window window = new DataNormEditWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// 云端计划
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown_11(object sender, MouseButtonEventArgs e)
        {
            ShowPage("云端计划");
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        private void xtsz_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shows the settings window created in LoadedData modally; the same instance is used
            // for every click.
            myxt.ShowDialog();
        }

        private void TabControl_Main_SelectedItemChanged(object sender, ValueChangedEventArgs e)
        {
            // Selection changes while LoadFirstPage is still building the tabs are ignored.
            if (!_isPageListLoaded)
            {
                return;
            }
            LoadCurSelectedPage();
        }



        private void TabControl_Main_StartMenuContentOpeneChanged(object sender, EventArgs e)
        {
            UpdatePagesFrozenState();
        }

        /// <summary>
        /// First syncs tabTool to the selected header. Then, if the selected tab has no page yet,
        /// it creates the page for that header. Last, it recomputes which pages are frozen. A
        /// header with no matching case leaves the tab without a page.
        /// </summary>
        private void LoadCurSelectedPage()
        {
            var selectedItem = TabControl_Main.SelectedItem as CSMainTabItem;
            if (selectedItem != null)
            {
                setTab(selectedItem.Header.ToString());
            }
            if (selectedItem != null && selectedItem.Child == null)
            {
                switch (selectedItem.Header.ToString())
                {
                    case "计划追号":

                        // Besides creating the page, this publishes it as Public.dataplan and
                        // wires SendGroupExpression, the same setup as in LoadFirstPage_Delay, so
                        // group expressions reach the 缩水组号 page whichever path created it.
                        DataPlanPage dataPlanPage = new DataPlanPage();
                        dataPlanPage.drawInfoView.RefreshInfo();
                        Public.dataplan = dataPlanPage;
                        dataPlanPage.SendGroupExpression += _dataPlanPage_SendGroupExpression;
                        selectedItem.Child = dataPlanPage;
                        tabTool.SelectedIndex = 0;
                        break;
                    case "云端计划":

                        CloudPlanPage cloudPlanPage = new CloudPlanPage();
                        selectedItem.Child = cloudPlanPage;
                        break;
                    case "计划验证":

                        PlanVerificationView verificationView = new PlanVerificationView();
                        // This view and the 实用工具 view get their view model as DataContext here;
                        // the other pages are created without one.
                        verificationView.DataContext = new ViewModels.PlanVerificationVModel();
                        selectedItem.Child = verificationView;
                        break;
                    case "实用工具":

                        taltanor.UtilitiesView verificationView1 = new UtilitiesView();
                        verificationView1.DataContext = new ViewModels.UtilitiesVModel();
                        selectedItem.Child = verificationView1;
                        break;
                    case "缩水组号":

                        DataGroupPage dataGroupPage = new DataGroupPage();
                        selectedItem.Child = dataGroupPage;
                        break;
                    case "综合分析":

                        DataZHFXPage dataZHFXPage = new DataZHFXPage();
                        selectedItem.Child = dataZHFXPage;
                        break;
                    case "冷热分析":

                        DataLenRePage dataLenRePage = new DataLenRePage();
                        selectedItem.Child = dataLenRePage;
                        break;
                    case "遗漏分析":

                        DataYiLouPage dataYiLouPage = new DataYiLouPage();
                        selectedItem.Child = dataYiLouPage;
                        break;
                    case "指标走势":
                        DataTendencyPage dataTendencyPage = new DataTendencyPage();
                        selectedItem.Child = dataTendencyPage;
                        break;
                    case "指标统计":
                        DataStatisticsPage dataStatisticsPage = new DataStatisticsPage();
                        selectedItem.Child = dataStatisticsPage;
                        break;
                    case "指标遗漏":
                        DataNormYiLouPage dataNormYiLouPage = new DataNormYiLouPage();
                        selectedItem.Child = dataNormYiLouPage;
                        break;
                }
            }

            UpdatePagesFrozenState();
        }
        /// <summary>
        /// 打开时切换
        /// </summary>
        /// <param name="name"></param>
        void setTab(string name)
        {
            // The indexes follow the order of the TabItems in tabTool, not the order of
            // _validPages. If the header order changes, these numbers must change with it.
            switch (name)
            {
                // Names not matched by any case, such as "团队计划", leave tabTool's selection as it
                // is.
                case "计划追号":
                    tabTool.SelectedIndex = 0;
                    break;
                case "计划验证":
                    tabTool.SelectedIndex = 1;
                    break;
                case "缩水组号":
                    tabTool.SelectedIndex = 2;
                    break;
                case "实用工具":
                    tabTool.SelectedIndex = 3;
                    break;
                case "综合分析":
                    tabTool.SelectedIndex = 4;
                    break;
                case "指标走势":
                    tabTool.SelectedIndex = 5;
                    break;
                case "指标统计":
                    tabTool.SelectedIndex = 6;
                    break;
                case "冷热分析":
                    tabTool.SelectedIndex = 7;
                    break;
                case "遗漏分析":
                    tabTool.SelectedIndex = 8;
                    break;
                case "指标遗漏":
                    tabTool.SelectedIndex = 9;
                    break;
                case "云端计划":
                    tabTool.SelectedIndex = 10;
                    break;
            }
        }
        void SaveOpenedPages()
        {
            if (TabControl_Main.SelectedItem != null)
            {
                string.Concat(TabControl_Main.Items.Select(x => x.Header.ToString()).ToSplitString(","), ":", TabControl_Main.SelectedItem.Header.ToString());
            }
        }

        /// <summary>
        /// While the start menu is open, every page is frozen. When it closes, only the selected
        /// page is unfrozen and told to apply global changes it has collected. Tabs without an
        /// IPage child are skipped.
        /// </summary>
        private void UpdatePagesFrozenState()
        {
            if (TabControl_Main.IsStartMenuContentOpened)
            {
                foreach (var item in TabControl_Main.Items)
                {
                    IPage page = item.Child as IPage;
                    if (page != null)
                    {
                        page.IsFrozen = true;
                    }
                }
            }
            else
            {
                foreach (var item in TabControl_Main.Items)
                {
                    IPage page = item.Child as IPage;
                    if (page != null)
                    {
                        page.IsFrozen = !item.IsSelected;
                        if (!page.IsFrozen)
                        {
                            // Pages are told about global changes even while frozen;
                            // ApplyChangedGlobalInfo runs only for the page that is now visible.
                            page.ApplyChangedGlobalInfo();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// e.Param is an object array: [0] the plan, [1] the DMSMObject and [2] a bool that asks
        /// for existing conditions to be cleared. A null [1] ends the handler before anything
        /// changes.
        /// </summary>
        private void _dataPlanPage_SendGroupExpression(object sender, CSEventArgs e)
        {
            if (((object[])e.Param)[1] == null)
            {
                return;
            }
            // Switching to 缩水组号 first is needed because the First call below throws when no tab
            // holds a DataGroupPage yet; it depends on that tab's page being created by the
            // selection change.
            Border_PreviewMouseLeftButtonDown_1(null, null);

            var dataGroupPage = TabControl_Main.Items.First(x => x.Child is DataGroupPage).Child as DataGroupPage;
            var condition = GroupConditionTransfer.GetGroupConditionFromDataPlan(((object[])e.Param)[0] as IDataPlan, ((object[])e.Param)[1] as DMSMObject, dataGroupPage.CurrentPlayType, _isPro);

            bool isClear = (bool)((object[])e.Param)[2];

            // A condition is added, after clearing when isClear is true. When there is no
            // condition, isClear alone still clears the page.
            if (condition != null)
            {
                dataGroupPage.AddCondition(condition, isClear);
            }
            else
            {
                if (isClear)
                {
                    dataGroupPage.ClearCondition();
                }
            }
        }


        /// <summary>
        /// A new alarm shows in the alarm notice. Its 生成组号条件 adds the alarms to the 缩水组号
        /// page as conditions; 发送 first clears that page's conditions.
        /// </summary>
        private void _alarmManager_NewAlarm(object sender, AlarmEventArgs e)
        {
            // Every alarm opens its own notice window, and handlers are attached to each one.
            var alarmWindow = AlarmNoticeWindow.ShowAlarm(e.AlarmInfos);
            alarmWindow.AppendGroup += alarmWindow_AppendGroup;
            alarmWindow.SendGroup += alarmWindow_SendGroup;
        }

        /// <summary>
        /// Opens the 缩水组号 tab and appends one condition per alarm without clearing existing ones;
        /// the conditions are built for that page's current play type.
        /// </summary>
        private void alarmWindow_AppendGroup(object sender, AlarmEventArgs e)
        {
            Border_PreviewMouseLeftButtonDown_1(null, null);
            var dataGroupPage = TabControl_Main.Items.First(x => x.Child is DataGroupPage).Child as DataGroupPage;
            foreach (var condition in GroupConditionTransfer.GetGroupConditionFromAlarmInfo(e.AlarmInfos, dataGroupPage.CurrentPlayType, _isPro))
            {
                dataGroupPage.AddCondition(condition, false);
            }
        }

        /// <summary>
        /// Clears the 缩水组号 page's conditions, then reuses alarmWindow_AppendGroup, so the page ends
        /// up holding only this alarm's conditions.
        /// </summary>
        private void alarmWindow_SendGroup(object sender, AlarmEventArgs e)
        {
            Border_PreviewMouseLeftButtonDown_1(null, null);
            (TabControl_Main.Items.First(x => x.Child is DataGroupPage).Child as DataGroupPage).ClearCondition();
            alarmWindow_AppendGroup(sender, e);
        }

        private void DataManager_DataUpdateError(object sender, CSEventArgs e)
        {
            // The message shown is the last element of the event's object array, converted with
            // ToString.
            CSMessageBox.Show(((object[])e.Param)[((object[])e.Param).Length - 1].ToString(), "错误提示", this, CSMesType.Error);
        }

        private void DataManager_DataSourceChanged(object sender, CSEventArgs e)
        {
            NotifyChangedGlobalInfo(GlobalInfoType.DataSourceChange);
        }

        private void NormManager_PlansCollectionChanged(object sender, EventArgs e)
        {
            NotifyChangedGlobalInfo(GlobalInfoType.PlansCollectionChange);
        }

        private void NormManager_NormsCollectionChanged(object sender, EventArgs e)
        {
            NotifyChangedGlobalInfo(GlobalInfoType.NormsCollectionChange);
        }

        private void NormManager_ReportsCollectionChanged(object sender, EventArgs e)
        {
            NotifyChangedGlobalInfo(GlobalInfoType.ReportsCollectionChange);
        }

        private void CloudPlanManager_CloudPlanChanged(object sender, EventArgs e)
        {
            NotifyChangedGlobalInfo(GlobalInfoType.CloudPlanChange);
        }

        private void TermPlanManager_TermPlanChanged(object sender, EventArgs e)
        {
            NotifyChangedGlobalInfo(GlobalInfoType.TermPlanChange);
        }

        /// <summary>
        /// Passes the change to every tab's IPage; all callers here send no extra parameters, so p
        /// is empty. Pages decide for themselves when to apply it, and UpdatePagesFrozenState
        /// triggers that for the selected page.
        /// </summary>
        private void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            foreach (var item in TabControl_Main.Items)
            {
                if (item.Child is IPage)
                {
                    ((IPage)item.Child).NotifyChangedGlobalInfo(changeType, p);
                }
            }

            // Invoke runs DataLoaded on the UI thread and waits, even when the manager event was
            // raised on another thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                DataLoaded();
            }));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // With IsReStart false, every close asks for confirmation: Yes ends the whole process
            // with Environment.Exit, and No cancels this close.
            if (!IsReStart)
            {
                var result = CSMessageBox.Show("确定推出程序吗？", "消息", System.Windows.Application.Current.MainWindow, CSMesType.Information, CSMesButtons.YesNo);
                if (result == CSMesResult.Yes)
                {
                    Environment.Exit(0);
                }
                else
                {
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }

        bool IsReStart = false;
        private void CSWindow_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void ReStart()
        {
            // Only a Yes answer continues; any other answer leaves all files and the running
            // process as they are.
            var result = CSMessageBox.Show("系统将清除“" + CoreApp.Current.CurrentLotteryInfo.Name + "”所有配置文件，此应用将还原到初始使用状态。是否确定系统初始化？", "警告", System.Windows.Application.Current.MainWindow, CSMesType.Warning, CSMesButtons.YesNo);
            if (result == CSMesResult.Yes)
            {
                // The lottery's settings file and its configuration folder are deleted first.
                System.IO.File.Delete(AppDomain.CurrentDomain.BaseDirectory + "data\\Demo_Settings_" + Public.cName + ".xml");
                // Directory.Delete throws if the folder is missing, and then the restart below
                // never happens. File.Delete on a missing file does not throw.
                System.IO.Directory.Delete(CoreApp.CurApp.CurClient.UserLotteryFolderPath, true);
                // The Windows Forms restart starts a new instance, and the current process is then
                // killed, so the new instance starts with no settings file or lottery folder.
                System.Windows.Forms.Application.ExitThread();
                System.Windows.Forms.Application.Exit();
                System.Windows.Forms.Application.Restart();
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }
        /// <summary>
        /// 数据校验
        /// </summary>
        private void OnCheckDataAction()
        {
            // Shows the data check prompt; this method is the CheckDataAction set in LoadData.
            CSMessageBox.Show("校验开奖数据需要与服务器同步数据，可能会需要一些时间。是否确定校验开奖数据？", "数据校验", System.Windows.Application.Current.MainWindow, CSMesType.Question, CSMesButtons.YesNoCancel);
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the web address in the default browser through the shell.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/") { UseShellExecute = true });
        }

        private void kjsj_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click opens a new, separate DataViewWindow without blocking, unlike
            // mykjsjbu_Click, which reuses Public.mydvw.
            Window window = new DataViewWindow();

            window.Show();
        }

        /// <summary>
        /// 带滚地时的按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mykjsjbu_Click(object sender, RoutedEventArgs e)
        {
            // Public.mydvw is created once in LoadedData; if it is already visible it only gets
            // focus, otherwise it is shown again.
            if (Public.mydvw.Visibility == System.Windows.Visibility.Visible)
            {
                Public.mydvw.Focus();
                return;
            }
            Public.mydvw.Show();
        }
    }
}
