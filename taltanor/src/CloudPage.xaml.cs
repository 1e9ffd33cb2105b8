/*
 * Lists cloud plans fetched page by page from a web service, and shows the current plan's text as
 * HTML in a hosted browser control. Reload runs once, on the first Loaded: it reads the HTML
 * template, starts the list request and shows the latest draw. The list request is a signed query
 * string sent asynchronously; its completion handler parses the XML reply, fills the list and
 * pager, and hands any PlanData to the plan manager. Plan changes arrive through
 * NotifyChangedGlobalInfo; while IsFrozen is true they are only flagged, and
 * ApplyChangedGlobalInfo renders them later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.CP;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using taltanor.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace taltanor
{
    /// <summary>
    /// CloudPlanPage.xaml 的交互逻辑
    /// </summary>
    public partial class CloudPlanPage : UserControl, INotifyPropertyChanged, IPage
    {
        #region Static Fields

        private const string SETTING_NODE_NAME = "CloudPlanPage";

        #endregion

        #region Instance Fields

        /// <summary>
        /// Set when a plan change arrives while IsFrozen is true; ApplyChangedGlobalInfo renders
        /// the plan and clears the flag.
        /// </summary>
        private bool _needUpdateCloudPlanData;
        /// <summary>
        /// Makes Reload one-shot even if Loaded fires again. NotifyChangedGlobalInfo drops every
        /// notification until this is true.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Format string with {0} for the plan's HTML body and {1} for the link colour CSS. It is
        /// filled in Reload and must be loaded before UpdateCloudPlanData formats it.
        /// </summary>
        private string _planDataTemplate;
        /// <summary>
        /// Null until the first successful list reply; while it is null, the request also carries
        /// PlanName. Nothing in this class sets it back to null.
        /// </summary>
        private List<UserDiggInfo> _cloudPlans;

        /// <summary>
        /// Items per page, sent as PageSize and used to work out PageCount.
        /// </summary>
        private int _pageSize = 50;

        #endregion

        #region Constructors and Destructors

        public CloudPlanPage()
        {
            this.InitializeComponent();

            this.TextBlock_Contact.Text = "联系客服QQ：" + CoreApp.Current.ContactQQ;

            // Shows the draw at construction; Reload shows it again once the page is loaded.
            this.ShowLatestLotteryNumber();
            this.LoadConfig();

            Loaded += this.Page_Loaded;
            Unloaded += this.Page_Unloaded;
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        public bool IsFrozen { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        ///   重新初始化
        /// </summary>
        public void Reload()
        {
            if (this._isLoaded)
            {
                return;
            }
            // Set before the template is read, so if reading the file throws, later Loaded events
            // will not retry.
            this._isLoaded = true;

            // When ServiceState is zero or more, the plan grid replaces the text editor; otherwise
            // the visibility set in XAML stays.
            if (CoreApp.CurApp.CurClient.ServiceState >= 0)
            {
                this.TextEditor_PlanData.Visibility = Visibility.Hidden;
                this.Grid_PlanData.Visibility = Visibility.Visible;
            }

            // 初始化模板数据
            using (var stm = new StreamReader(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Resources\\HtmlTemplate\\CloudPlanData.html"))
            {
                this._planDataTemplate = stm.ReadToEnd();
            }

            this.LoadCloudPlanList();
            this.ShowLatestLotteryNumber();
        }

        private void ShowLatestLotteryNumber()
        {
            var dataSource = CoreApp.CurApp.CurClient.DataManager.DataSource;
            // With no data, the box is cleared. Otherwise the last entry is treated as the latest
            // draw.
            if (dataSource.Count == 0)
            {
                this.TextBox_LotteryNumber.Text = "";
                return;
            }
            var data = dataSource[dataSource.Count - 1];
            this.TextBox_LotteryNumber.Text = " 期号： " + data.Term + "     开奖号码： " + data.DataString + "     开奖时间： " + data.TermDate.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private void LoadConfig()
        {
        }

        private void LoadCloudPlanList()
        {
            this.WindowsFormsHost_PlanData.Visibility = Visibility.Hidden;
            CoreApp.Current.RaiseBeginBusy(this, 0, "请稍候...", null);

            StringBuilder action = new StringBuilder();
            // Builds, for example,
            // "Action=getud&Service=..&SessionID=..&Type=..&PageIndex=3&PageSize=50". A pager page
            // of 0 or less is sent as page 1.
            action.Append("Action=getud&")
                .Append("Service").Append("=").Append(CoreApp.Current.ServiceID).Append("&")
                .Append("SessionID").Append("=").Append(CoreApp.CurApp.CurClient.SessionID).Append("&")
                .Append("Type").Append("=").Append(CoreApp.Current.CurrentLotteryInfo.ID).Append("&")
                .Append("PageIndex").Append("=").Append((this.PageController_CloudPlans.CurrentPage > 0 ? this.PageController_CloudPlans.CurrentPage : 1)).Append("&")
                .Append("PageSize").Append("=").Append(this._pageSize);
            // PlanName goes only on the first request, before any list has arrived.
            if (_cloudPlans == null)
            {
                action.Append("&").Append("PlanName").Append("=").Append(CoreApp.CurApp.CurClient.CloudPlanManager.PlanName);
            }
            // A fresh GUID makes every query string, and so every signature, different, even for
            // the same page.
            action.Append("&randmoncode=").Append(Guid.NewGuid());
            // Sign is computed over the query string followed by SessionCode. SessionCode itself
            // is never placed in the URL.
            var sign = Cryptography.EncryptSHA256(action + CoreApp.CurApp.CurClient.SessionCode);
            String requestUrl = CoreApp.Current.ActualServiceUrl + "?" + action + "&Sign=" + sign;

            // A new WebClient is created per request. Its completion event is raised through the
            // calling thread's synchronization context, so the handler can touch UI elements.
            WebClient client = new WebClient()
            {
                Encoding = CoreApp.Current.ServiceEncoding
            };
            client.DownloadStringCompleted += this.client_DownloadStringCompleted;
            client.DownloadStringAsync(new Uri(requestUrl, UriKind.Absolute));
        }

        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            this.WindowsFormsHost_PlanData.Visibility = Visibility.Visible;
            // The busy state ends before the reply is checked, so it ends on both success and
            // failure.
            CoreApp.Current.RaiseEndBusy(this, 0, null, null);
            if (e.Error == null)
            {
                // A reply that is not valid XML, or that lacks the Result attribute, throws here.
                XElement xRoot = XElement.Parse(e.Result);
                // "1" means success; any other value shows the server's Remark attribute.
                if (xRoot.Attribute("Result").Value == "1")
                {
                    var xUserDiggInfos = xRoot.Element("UserDiggInfos");

                    this._cloudPlans = new List<UserDiggInfo>();
                    foreach (XElement xUserDiggInfo in xUserDiggInfos.Elements())
                    {
                        UserDiggInfo userDiggInfo = new UserDiggInfo();
                        userDiggInfo.LoadXml(xUserDiggInfo);
                        if (userDiggInfo.Summary == "")
                        {
                            userDiggInfo.Summary = null;
                        }
                        if (!string.IsNullOrWhiteSpace(userDiggInfo.Title))
                        {
                            // Keeps only the text after the first hyphen: "A-B-C" becomes "B-C". A
                            // title with no hyphen is kept, and a blank title becomes the current
                            // lottery's name.
                            int splitIndex = userDiggInfo.Title.IndexOf("-");
                            if (splitIndex != -1)
                            {
                                userDiggInfo.Title = userDiggInfo.Title.Substring(splitIndex + 1);
                            }
                        }
                        else
                        {
                            userDiggInfo.Title = CoreApp.Current.CurrentLotteryInfo.Name;
                        }
                        this._cloudPlans.Add(userDiggInfo);
                    }
                    this.NormListPresenter.ItemsSource = this._cloudPlans;

                    // Unsubscribed while PageCount changes, so setting it cannot raise PageChanged
                    // and start another LoadCloudPlanList. It is resubscribed below.
                    this.PageController_CloudPlans.PageChanged -= this.PageController_CloudPlans_PageChanged;
                    if (xUserDiggInfos.Attribute("ItemCount") != null)
                    {
                        // A zero count and a missing count both show the "no cloud plans yet" text
                        // in place of the grid.
                        if (Convert.ToInt32(xUserDiggInfos.Attribute("ItemCount").Value) == 0)
                        {
                            this.PageController_CloudPlans.PageCount = 0;
                            this.TextEditor_PlanData.Visibility = Visibility.Visible;
                            this.Grid_PlanData.Visibility = Visibility.Hidden;
                            this.TextEditor_PlanData.Text = "当前彩种目前还没有任何云端计划。不过马上就要来了哦，敬请期待。";
                        }
                        else
                        {
                            // Ceiling division: ItemCount 101 gives 100/50+1 = 3 pages, 100 gives
                            // 99/50+1 = 2, and 50 gives 1.
                            this.PageController_CloudPlans.PageCount = (Convert.ToInt32(xUserDiggInfos.Attribute("ItemCount").Value) - 1) / this._pageSize + 1;
                        }
                    }
                    else
                    {
                        this.PageController_CloudPlans.PageCount = 0;
                        this.TextEditor_PlanData.Visibility = Visibility.Visible;
                        this.Grid_PlanData.Visibility = Visibility.Hidden;
                        this.TextEditor_PlanData.Text = "当前彩种目前还没有任何云端计划。不过马上就要来了哦，敬请期待。";
                    }
                    this.PageController_CloudPlans.PageChanged += this.PageController_CloudPlans_PageChanged;

                    // PlanData is optional in the reply and is passed on only when present.
                    var xPlanData = xRoot.Element("PlanData");
                    if (xPlanData != null)
                    {
                        CoreApp.CurApp.CurClient.CloudPlanManager.UpdateCloudPlan(xPlanData);
                    }
                }
                else
                {
                    CSMessageBox.Show("云端计划列表请求失败：" + xRoot.Attribute("Remark").Value, "系统错误", Window.GetWindow(this), CSMesType.Warning);
                }
            }
            else
            {
                // Any transport error gives one generic message; the details in e.Error are not
                // shown.
                CSMessageBox.Show("云端计划列表请求错误！", "网络错误", Window.GetWindow(this), CSMesType.Warning);
            }
        }

        #endregion

        #region Methods

        private void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #region Event Handling

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.Reload();

        }

        /// <summary>
        /// Keeps the latest-draw line current when new draw data arrives.
        /// </summary>
        private void OnDataManager_DataSourceChanged()
        {
            this.ShowLatestLotteryNumber();
        }

        /// <summary>
        /// While the page is frozen, the change is only flagged, so the browser is not rebuilt
        /// until ApplyChangedGlobalInfo.
        /// </summary>
        private void OnCloudPlanManager_CloudPlanChanged()
        {
            if (this.IsFrozen)
            {
                this._needUpdateCloudPlanData = true;
                return;
            }
            this.UpdateCloudPlanData();
        }

        private void UpdateCloudPlanData()
        {
            // Every failure in this block, including a missing TransferUrl config element, ends in
            // a message box instead of propagating.
            try
            {
                this.tbk_CurPlanName.Text = CoreApp.CurApp.CurClient.CloudPlanManager.PlanTitle;

                // Encoding comes first, so '<' and '&' in the plan text become entities, while the
                // <br/> and &nbsp; added below stay real markup.
                string contentHtml = WebUtility.HtmlEncode(CoreApp.CurApp.CurClient.CloudPlanManager.PlanData);
                // Pairs of spaces become non-breaking, so runs of spaces survive HTML collapsing;
                // three spaces give "&nbsp;&nbsp; ".
                contentHtml = contentHtml.Replace("  ", "&nbsp;&nbsp;");
                // CRLF is replaced before the lone CR and LF, so one Windows line break becomes
                // one <br/>, not two.
                contentHtml = contentHtml.Replace("\r\n", "<br/>");
                contentHtml = contentHtml.Replace("\r", "<br/>");
                contentHtml = contentHtml.Replace("\n", "<br/>");

                // Rewrites links in the content with target "_blank", the configured TransferUrl,
                // and a tag made of the app's inner name and the lottery ID.
                contentHtml = StringFormat.ReplaceLinkForHtml(contentHtml, "_blank", CoreApp.Current.AppConfig.Element("TransferUrl").Value, CoreApp.Current.AppInnerName + "_" + CoreApp.Current.CurrentLotteryInfo.ID, "k", "u");

                string linkColorSetting = "";
                System.Windows.Media.SolidColorBrush mainBrush = Application.Current.Resources[CSGlobalResource.MainBrushKey] as System.Windows.Media.SolidColorBrush;
                if (mainBrush != null)
                {
                    // Builds lowercase hex, so R=255, G=128, B=0 gives "color:#ff8000;". If the
                    // main brush is not a SolidColorBrush, an empty string leaves the template's
                    // own colour.
                    linkColorSetting = string.Format("color:#{0}{1}{2};", mainBrush.Color.R.ToString("x2"), mainBrush.Color.G.ToString("x2"), mainBrush.Color.B.ToString("x2"));
                }
                // Because the template is a composite format string, any literal braces in it must
                // be doubled, or Format throws.
                string html = string.Format(this._planDataTemplate, contentHtml, linkColorSetting);

                // Stops any navigation in progress before the hosted WinForms browser gets its new
                // document.
                this.WebBrowser_PlanData.Stop();
                this.WebBrowser_PlanData.DocumentText = html;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The pager's new CurrentPage is read inside LoadCloudPlanList, so the list is simply
        /// requested again.
        /// </summary>
        private void PageController_CloudPlans_PageChanged(object sender, PageChangedEventArgs e)
        {
            this.LoadCloudPlanList();
        }

        private void NormListPresenter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks that land on no selected item are ignored.
            var cloudPlan = this.NormListPresenter.SelectedItem as UserDiggInfo;
            if (cloudPlan == null)
            {
                return;
            }

            // Switches by the plan's UserName, then asks the client to fetch the plan.
            CoreApp.CurApp.CurClient.CloudPlanManager.SetNewCloudPlan(cloudPlan.UserName);
            this.UpdatePlanData();
        }

        private void Button_RefreahPlanData_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The typed plan name is trimmed before use, and an empty name is passed on unchanged.
            CoreApp.CurApp.CurClient.CloudPlanManager.SetNewCloudPlan(this.TextEditor_PlanName.Text.Trim());
            this.UpdatePlanData();
        }

        private void Button_Contact_Click(object sender, RoutedEventArgs e)
        {
            AppServices.OpenUri(new Uri(CoreApp.Current.ContactQQUrl));
        }

        private void UpdatePlanData()
        {
            // The browser host is hidden for the duration of the request and shown again in
            // UpdatePlanData_CallBack.
            this.WindowsFormsHost_PlanData.Visibility = Visibility.Hidden;
            CoreApp.Current.RaiseBeginBusy(this, 0, "请稍候...", null);
            CoreApp.CurApp.CurClient.UpdateCloudPlan(UpdatePlanData_CallBack);
        }

        private void UpdatePlanData_CallBack(ObjectResult ret)
        {
            // The result object is not inspected, so the view is restored the same way on success
            // and failure.
            this.WindowsFormsHost_PlanData.Visibility = Visibility.Visible;
            CoreApp.Current.RaiseEndBusy(this, 0, null, null);
            this.WebBrowser_PlanData.Visible = true;
            CoreApp.Current.RaiseEndBusy(this, 0, null, null);
        }

        #endregion

        #region Implemented Interfaces

        public void ApplyChangedGlobalInfo()
        {
            // Applies a plan change deferred while the page was frozen, then clears the flag.
            if (this._needUpdateCloudPlanData)
            {
                this.UpdateCloudPlanData();
                this._needUpdateCloudPlanData = false;
            }
        }

        #region IPage

        public void Release()
        {
            // Resets the client's cloud plan when the page is released, skipping the reset when no
            // client exists.
            if (CoreApp.CurApp.CurClient != null)
            {
                CoreApp.CurApp.CurClient.CloudPlanManager.ResetCloudPlan();
            }
        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            // Before the first Reload, notifications are dropped, not deferred.
            if (!this._isLoaded)
            {
                return;
            }
            // Only data-source and cloud-plan changes are handled; other change types are ignored.
            switch (changeType)
            {
                case GlobalInfoType.DataSourceChange:
                    this.OnDataManager_DataSourceChanged();
                    break;
                case GlobalInfoType.CloudPlanChange:
                    this.OnCloudPlanManager_CloudPlanChanged();
                    break;
            }
        }

        #endregion

        #endregion
    }
}
