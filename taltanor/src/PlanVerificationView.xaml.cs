/*
 * Builds a tree of play types for the current lottery category and opens one tab per chosen play,
 * each holding a PlanVerificationContentView with its own view model. Each new tab's view model is
 * added to the RefushQun and RefushData delegates, so the group-send list chosen in SetQunList and
 * the refresh in ShowLatestLotteryNumber reach every opened tab. The draw list _dataSource is
 * re-read from drawInfoView on construction, on Reload and on data-source notifications, which are
 * only honoured after the first Loaded event. The copy button joins the optional latest-draw
 * lines, each tab's plan text and separators into one CPPlanData, using settings from the current
 * client's PlanQunFaFormatManager, and puts the result on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using taltanor.CP;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using taltanor.ViewModels;
using myDataTypeDefi;

namespace taltanor
{
    public partial class PlanVerificationView : UserControl, IPage
    {
        /// <summary>
        /// Multicast delegate that OpenPlan extends with each new tab view model's RefushData;
        /// ShowLatestLotteryNumber invokes it before re-reading the draw data.
        /// </summary>
        public Action RefushData;
        /// <summary>
        /// Invoked by ShowLatestLotteryNumber right after RefushData, only when something has
        /// subscribed.
        /// </summary>
        public Action RefushQihao;
        /// <summary>
        /// OpenPlan adds each new tab view model's UpdateQunlist; SetQunList invokes it with the
        /// current group list.
        /// </summary>
        public Action<List<QunInfo>> RefushQun;

        /// <summary>
        /// Draws as returned by drawInfoView.RefreshInfo; the copy method treats the last element
        /// as the latest draw.
        /// </summary>
        List<LotteryData> _dataSource = new List<LotteryData>();


        #region 私有成员

        #endregion
        /// <summary>
        /// Stays null until assigned; it is handed to each new tab view model and to QunEditWindow
        /// as it stands.
        /// </summary>
        List<QunInfo> qunList;

        /// <summary>
        /// Backing lists for the tree groups, filled once in UpdateShowNormList; list3 is only
        /// filled in the non-pk10 branch.
        /// </summary>
        List<LotteryDataNorm> list = new List<LotteryDataNorm>();
        List<LotteryDataNorm> list2 = new List<LotteryDataNorm>();
        List<LotteryDataNorm> list3 = new List<LotteryDataNorm>();
        #region 构造函数


        /// <summary>
        /// No delegate has been assigned yet during construction, so the ShowLatestLotteryNumber
        /// call here only reads the draw data.
        /// </summary>
        public PlanVerificationView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
            ShowLatestLotteryNumber();
            // Every call appends items to the lists and groups to the tree, so this runs once,
            // here.
            UpdateShowNormList();
        }

        #endregion

        #region IPage

        public List<QunInfo> QunList
        {
            get
            {
                return qunList;
            }
            set
            {
                qunList = value;
            }
        }

        /// <summary>
        /// 决定启、停效果
        /// </summary>
        public bool IsFrozen { get; set; }
        #region 基类事件响应

        /// <summary>
        /// Set on the first Loaded event; later Loaded events return early, and
        /// NotifyChangedGlobalInfo ignores every notification until this flag is set.
        /// </summary>
        bool _isLoaded = false;
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._isLoaded)
            {
                return;
            }
            this._isLoaded = true;
        }


        #endregion

        #region 响应全局信息改变

        /// <summary>
        /// 应用修改
        /// </summary>
        public void ApplyChangedGlobalInfo()
        {
        }
        /// <summary>
        /// 效果启动时重新获取数据源
        /// </summary>
        public void Reload()
        {
            // Unlike ShowLatestLotteryNumber, this replaces the draw data without invoking
            // RefushData or RefushQihao.
            _dataSource = drawInfoView.RefreshInfo();
        }
        /// <summary>
        /// 通知修改
        /// </summary>
        /// <param name="changeType"></param>
        public void NotifyChangedGlobalInfo(taltanor.CP.core.GlobalInfoType changeType, params object[] p)
        {
            if (!this._isLoaded)
            {
                return;
            }

            // Only DataSourceChange is handled; other change types and the extra parameters are
            // ignored.
            if (changeType == GlobalInfoType.DataSourceChange)
            {
                this.OnDataManager_DataSourceChanged();
            }
        }

        Dictionary<String, System.ComponentModel.ICollectionView> _groupNormView;

        /// <summary>
        /// 更改生成玩法列表
        /// </summary>
        private void UpdateShowNormList()
        {
            // Chooses the tree layout: fenlei "pk10" or any listed cName gives two groups (胆码系列
            // and 单式系列), every other lottery gives three (胆码系列, 直选系列, 组选系列). Each leaf's Name
            // later becomes the tab header and the argument to PlanVerificationContentVModel.
            if (Public.fenlei == "pk10" || Public.cName == "mlaft" || Public.cName == "vr_sc" || Public.cName == "vr_bjsc" || Public.cName=="xxyft" || Public.cName == "azxy10" ||
                Public.cName == "jspk10"||Public.cName=="jsft"||Public.cName=="bjpk10"||Public.cName=="xyft")
            {

                list.Add(new LotteryDataNorm("定位胆"));
                list.Add(new LotteryDataNorm("不定位胆"));

                list2.Add(new LotteryDataNorm("二名单式"));
                list2.Add(new LotteryDataNorm("三名单式"));
                list2.Add(new LotteryDataNorm("四名单式"));
                list2.Add(new LotteryDataNorm("五名单式"));


                // GetDefaultView wraps a plain List, which raises no change notifications, so
                // items added to these lists later would not appear without a refresh of the view.
                CSTreeViewItem item0 = new myThemes.CSTreeViewItem()
                {
                    Header = "胆码系列",
                    IsExpanded = true,
                    ItemsSource = CollectionViewSource.GetDefaultView(list)
                };
                CSTreeViewItem item2 = new myThemes.CSTreeViewItem()
                {
                    IsExpanded = true,
                    Header = "单式系列",
                    ItemsSource = CollectionViewSource.GetDefaultView(list2)
                };
                // Template and container style are resolved by resource key, so both keys must
                // exist among the global resources for the leaves to render.
                GlobalResourceService.BindGlobalResource(item0, CSTreeViewItem.ItemTemplateProperty, "NormTemplate");
                GlobalResourceService.BindGlobalResource(item0, CSTreeViewItem.ItemContainerStyleProperty, "ClickCSTreeViewItemNoSelect");

                GlobalResourceService.BindGlobalResource(item2, CSTreeViewItem.ItemTemplateProperty, "NormTemplate");
                GlobalResourceService.BindGlobalResource(item2, CSTreeViewItem.ItemContainerStyleProperty, "ClickCSTreeViewItemNoSelect");
                NormListPresenter.Items.Add(item0);
                NormListPresenter.Items.Add(item2);

            }
            else
            {
                list.Add(new LotteryDataNorm("定位胆"));
                list.Add(new LotteryDataNorm("不定位胆"));


                list2.Add(new LotteryDataNorm("二星直选"));
                list2.Add(new LotteryDataNorm("三星直选"));
                list2.Add(new LotteryDataNorm("四星直选"));
                list2.Add(new LotteryDataNorm("五星直选"));


                list3.Add(new LotteryDataNorm("二星组选"));
                list3.Add(new LotteryDataNorm("三星组选"));

                CSTreeViewItem item7 = new CSTreeViewItem()
                {
                    Header = "胆码系列",
                    IsExpanded = true,
                    ItemsSource = CollectionViewSource.GetDefaultView(list)
                };
                CSTreeViewItem item9 = new CSTreeViewItem()
                {
                    IsExpanded = true,
                    Header = "直选系列",
                    ItemsSource = CollectionViewSource.GetDefaultView(list2)
                };
                CSTreeViewItem item8 = new CSTreeViewItem()
                {
                    IsExpanded = true,
                    Header = "组选系列",
                    ItemsSource = CollectionViewSource.GetDefaultView(list3)
                };
                GlobalResourceService.BindGlobalResource(item7, CSTreeViewItem.ItemTemplateProperty, "NormTemplate");
                GlobalResourceService.BindGlobalResource(item7, CSTreeViewItem.ItemContainerStyleProperty, "ClickCSTreeViewItemNoSelect");

                GlobalResourceService.BindGlobalResource(item9, CSTreeViewItem.ItemTemplateProperty, "NormTemplate");
                GlobalResourceService.BindGlobalResource(item9, CSTreeViewItem.ItemContainerStyleProperty, "ClickCSTreeViewItemNoSelect");


                GlobalResourceService.BindGlobalResource(item8, CSTreeViewItem.ItemTemplateProperty, "NormTemplate");
                GlobalResourceService.BindGlobalResource(item8, CSTreeViewItem.ItemContainerStyleProperty, "ClickCSTreeViewItemNoSelect");

                NormListPresenter.Items.Add(item7);
                NormListPresenter.Items.Add(item9);
                NormListPresenter.Items.Add(item8);
            }
           
        }

        /// <summary>
        /// Refreshing needs a current app and client; without either the notification is dropped.
        /// </summary>
        private void OnDataManager_DataSourceChanged()
        {
            if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp == null
                 || CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient == null)
            {
                return;
            }
            ShowLatestLotteryNumber();
        }

        /// <summary>
        /// 显示最新一期的开奖号码
        /// </summary>
        private void ShowLatestLotteryNumber()
        {
            // Subscribed tab view models are refreshed before _dataSource is re-read here.
            if (RefushData != null)
            {
                RefushData();
            }
            if (RefushQihao != null)
            {
                RefushQihao();
            }
            _dataSource = drawInfoView.RefreshInfo();
        }
        #endregion

        #endregion

        #region 计划表格数据管理
        public void Release()
        {
        }



        #region 声明
        #endregion

        #endregion

        #region 添加玩法节点
        private void NormListPresenter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking a group header selects a CSTreeViewItem rather than a LotteryDataNorm, so
            // the cast yields null and the click does nothing.
            LotteryDataNorm listItemModel = NormListPresenter.SelectedItem as LotteryDataNorm;
            if (listItemModel == null)
            {
                return;
            }


            //在同一类中, 查询是否已经存在这个玩法, 如果存在, 则仅打开改玩法原来所在页面, 不作任何其他操作
            var foundTabItem = TabControl_OpenPlans.Items.FirstOrDefault(x => { return ((CSTabItem)x).DataContext == listItemModel; });
            // The match compares the tab's DataContext to the leaf by reference, so each
            // LotteryDataNorm instance maps to at most one tab; reselecting it only activates that
            // tab and copies its header into Public.name.
            if (foundTabItem != null)
            {
                (foundTabItem as CSTabItem).IsSelected = true;
                Public.name = (foundTabItem as CSTabItem).Header.ToString();
                return;
            }

            // OpenPlan repeats the lookup, so it stays correct when called without this check.
            OpenPlan(listItemModel);
        }

        /// <summary>
        /// 私有函数: 打开一个玩法标签页.
        /// </summary>
        /// <param name="plan"></param>
        private void OpenPlan(LotteryDataNorm plan)
        {
            // Any exception while building the tab ends the method without a message and without
            // adding the tab.
            try
            {
                if (plan == null)
                {
                    return;
                }
                var
                foundTabItem = TabControl_OpenPlans.Items.FirstOrDefault(x => { return ((CSTabItem)x).DataContext == plan; });
                if (foundTabItem != null)
                {
                    (foundTabItem as CSTabItem).IsSelected = true;
                    Public.name = (foundTabItem as CSTabItem).Header.ToString();
                    return;
                }


                //添加标签
                PlanVerificationContentView content = new PlanVerificationContentView();
                // The view model receives only the play name, for example "定位胆", plus the current
                // group list.
                PlanVerificationContentVModel vmodel = new PlanVerificationContentVModel(plan.Name);
                vmodel.QunList = this.QunList;
                // From here on, SetQunList and ShowLatestLotteryNumber reach this view model
                // through the two delegates.
                RefushQun += vmodel.UpdateQunlist;
                RefushData += vmodel.RefushData;
                content.DataContext = vmodel;
                // The tab's DataContext is the tree leaf, which is what the duplicate lookups
                // compare against; the view model sits on the child content instead.
                CSTabItem tabItem = new CSTabItem() { Header = plan.Name, DataContext = plan, CloseButtonVisibility = Visibility.Visible };

                tabItem.Child = content;

                TabControl_OpenPlans.Items.Add(tabItem);

                tabItem.IsSelected = true;
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 标签管理

        private void TabControl_OpenPlans_ItemClosed_1(object sender, CSEventArgs e)
        {
            // e.Param is cast to an object array whose first element is taken as the closed tab;
            // nothing else is done with it.
            CSTabItem itemClosed = ((object[])e.Param)[0] as CSTabItem;
        }
        #endregion

        #region 折叠按钮
        private void ShowTree_Click(object sender, RoutedEventArgs e)
        {
            // Each top-level group's container is looked up and passed to CollapseTreeviewItems.
            foreach (var item in NormListPresenter.Items)
            {
                DependencyObject container = NormListPresenter.ItemContainerGenerator.ContainerFromItem(item);
                CollapseTreeviewItems((TreeViewItem)container);
            }
        }

        /// <summary>
        /// Collapses the given item, then each child whose container is found, recursing only into
        /// children that have items of their own.
        /// </summary>
        private void CollapseTreeviewItems(TreeViewItem Item)
        {
            Item.IsExpanded = false;
            foreach (var item in Item.Items)
            {

                DependencyObject container2 = NormListPresenter.ItemContainerGenerator.ContainerFromItem(item);
                if (container2 != null)
                {
                    ((TreeViewItem)container2).IsExpanded = false;
                    if (((TreeViewItem)container2).HasItems)
                    {

                        CollapseTreeviewItems((TreeViewItem)container2);
                    }
                }
            }

        }
        #endregion

        #region 按钮工具条

        #region 群发设置
        /// <summary>
        ///  群发设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitButton_ViewAllPlan2_Click(object sender, RoutedEventArgs e)
        {
            SetQunList();
        }

        /// <summary>
        /// 群发设置
        /// </summary>
        private void SetQunList()
        {
            // The dialog starts from the current QunList; Win.Data is read after it closes.
            QunEditWindow Win = new QunEditWindow(QunList);

            Win.Owner = Window.GetWindow(this);
            Win.Title = "计划追号(微信/QQ群发列表)";
            // The ShowWindow and CloseWindow messages bracket the modal dialog.
            Messenger.Messenger.Messengers.Notify("ShowWindow");
            Win.ShowDialog();
            Messenger.Messenger.Messengers.Notify("CloseWindow");
            if (Win.Data != null)
            {
                List<QunInfo> qs = new List<QunInfo>();
                // Entries with a blank name or left unchecked are dropped; for example, of three
                // entries named "A" (checked), "" (checked) and "B" (unchecked), only "A"
                // survives.
                foreach (var item in Win.Data)
                {
                    if (string.IsNullOrWhiteSpace(item.Name))
                    {
                        continue;
                    }
                    if (item.IsCheck == false)
                    {
                        continue;
                    }
                    qs.Add(new QunInfo(item.Name, item.IsCheck));
                }
                QunList = qs;
            }
            // Runs even when the dialog returned no data, resending the existing list to every
            // opened tab.
            if (RefushQun != null)
            {
                //推送给每个planvirification
                RefushQun(QunList);
            }
        }

        /// <summary>
        /// 普通群发设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitButton_ViewAllPlan3_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Messenger.Messengers.Notify("ShowWindow");
            QunFaFormatEditWindow qunFaWindow = new QunFaFormatEditWindow();
            qunFaWindow.Owner = Window.GetWindow(this);
            qunFaWindow.Title = "计划验证(QQ/微信群发设置)";
            // The dialog gets Type 1 and the live tab collection, and GetFormatPlanDataForQunFa0
            // is called with null before it is shown.
            qunFaWindow.Type = 1;
            qunFaWindow.TabItems = TabControl_OpenPlans.Items;
            qunFaWindow.GetFormatPlanDataForQunFa0(null);
            bool? r = qunFaWindow.ShowDialog();
            if (true == r)
            {
                return;
            }
            Messenger.Messenger.Messengers.Notify("CloseWindow");


        }

        #endregion



        #region 计划号码复制
        /// <summary>
        /// 计划号码复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitButton_NumberCopy_Click(object sender, RoutedEventArgs e)
        {
            // Reads CurApp.CurClient without a null check, so this handler assumes a current app
            // and client exist.
            int splitCount = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.DataCount;
            CPPlanData postData = new CPPlanData();
            postData.TopTip = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.TopTitle;

            StringBuilder sb = new StringBuilder();

            // The head block is added only when TakeNewLotteryDataForHead is on and draws exist:
            // fifteen copies of SplitString1, a line break, then the lottery name, date-and-term
            // label and draw numbers of the last draw.
            if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.TakeNewLotteryDataForHead && _dataSource != null && _dataSource.Count > 0)
            {
                sb.Append(this.GetSplitString(CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.SplitString1, 15));
                sb.Append("\r\n");
                LotteryData lastData = _dataSource[this._dataSource.Count - 1];
                int drawYear = lastData.TermDate.Year;
                int drawMonth = lastData.TermDate.Month;
                int drawDay = lastData.TermDate.Day;
                // The term label is the draw's date as yyyyMMdd followed by the draw's Term. For
                // month 3, day 7 the middle reads "0307".
                sb.Append(string.Format("{0}第 【{1}{2}{3}{4}{5}{6}】 期开奖号码：【{7}】", CoreApp.Current.CurrentLotteryInfo.Name, drawYear, drawMonth < 10 ? "0" : "", drawMonth, drawDay < 10 ? "0" : "", drawDay, lastData.Term, lastData.DataString));
                sb.Append("\r\n");
            }

            var TabItems = TabControl_OpenPlans.Items;
            if (TabItems == null)
            {
                return;
            }
            // Each tab's Child is taken to be a PlanVerificationContentView with a
            // PlanVerificationContentVModel; tabs with empty plan text add nothing, and every
            // other tab adds fifteen copies of SplitString2, a line break and its text.
            foreach (var item in TabItems)
            {

                CSTabItem tab = (CSTabItem)item;
                var pageContainer = tab.Child as PlanVerificationContentView;
                PlanVerificationContentVModel VMODEL = pageContainer.DataContext as PlanVerificationContentVModel;


                //获取文本
                string planText = VMODEL.PlanText();

                if (!string.IsNullOrEmpty(planText))
                {
                    sb.Append(this.GetSplitString(CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.SplitString2, 15));
                    sb.Append("\r\n");
                    sb.Append(planText);
                }
            }

            // Same draw block as the head, gated by TakeNewLotteryData instead, so with both
            // settings on the latest draw appears at the top and at the bottom.
            if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.TakeNewLotteryData && _dataSource != null && _dataSource.Count > 0)
            {
                sb.Append(this.GetSplitString(CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.SplitString1, 15));
                sb.Append("\r\n");
                LotteryData lastData = _dataSource[this._dataSource.Count - 1];
                int drawYear = lastData.TermDate.Year;
                int drawMonth = lastData.TermDate.Month;
                int drawDay = lastData.TermDate.Day;
                sb.Append(string.Format("{0}第 【{1}{2}{3}{4}{5}{6}】 期开奖号码：【{7}】", CoreApp.Current.CurrentLotteryInfo.Name, drawYear, drawMonth < 10 ? "0" : "", drawMonth, drawDay < 10 ? "0" : "", drawDay, lastData.Term, lastData.DataString));
                sb.Append("\r\n");
            }
            // A closing separator is always appended, and the whole text goes in as one MainDatas
            // entry.
            sb.Append(this.GetSplitString(CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.SplitString1, 15));
            postData.MainDatas.Add(sb.ToString());

            postData.BottomTip = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.BottomTip;

            // With MarkTime on, the local time is stamped as yyyy-MM-dd HH:mm:ss.
            if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.PlanQunFaFormatManager.MarkTime)
            {
                postData.PublishTime = "发布时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // copy=true keeps the text on the clipboard after the program exits; if the clipboard
            // is busy the call retries up to 3 times, 100 ms apart.
            System.Windows.Forms.Clipboard.SetDataObject(postData.ToString(), true, 3, 100);
            MessagePromptBox.Show("复制成功");
        }



        #region 拼接分隔符
        /// <summary>
        /// 拼接分隔符
        /// </summary>
        /// <param name="splitChar"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private string GetSplitString(string splitChar, int count)
        {
            // Repeats splitChar count times, for example ("-", 15) gives fifteen dashes; a count
            // of 0 or less, or a null splitChar, gives an empty string.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append(splitChar);
            }
            return sb.ToString();
        }
        #endregion

        #endregion


        #endregion

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes a web address to explorer.exe so the shell opens it in the default browser.
            System.Diagnostics.Process.Start("explorer.exe", "https://www.lotterydata.example/#/login"); //打开网页
        }





        #region 计划验证数值设置
        #endregion




    }
}
