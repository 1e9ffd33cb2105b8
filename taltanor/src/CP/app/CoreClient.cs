/*
 * Keeps one signed-in user's client state for the current lottery: settings read lazily from one
 * XML settings file, per-user folders, and the managers for draw data, plans and formatting.
 * InitClient builds those managers in a fixed order, starts a timer that re-fetches the draw list
 * every ClientTimerTickInterval seconds, and fetches once straight away; the public Update methods
 * run the same fetch on demand. Each fetch posts to the draw-list API, turns the JSON rows into
 * tab-separated lines, and imports and saves them through DataManager; a failed first reply can
 * fall back to a local XML file instead. A cloud-plan update also sends a signed getud query to
 * the session service and hands the returned plan data to CloudPlanManager. Settings-backed
 * properties cache their value on first read and write back only when it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Net;
using System.IO;
using System.Threading;
using myDataTypeDefi;
using taltanor;
using taltanor.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace taltanor.CP.app
{
    /// <summary>
    /// Derived clients supply the norm and data-source managers; the setting caches and the fetch
    /// cycle live here. An instance is set up by InitClient, which throws if called twice, and is
    /// stopped with Release.
    /// </summary>
    public abstract class CoreClient
    {
        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

        private UserExtendInfo _userInfo;

        /// <summary>
        /// Cached copy of the LocalAppVersion setting, parsed by IsFirstLogin on its first read.
        /// </summary>
        private Version _localAppVersion;

        /// <summary>
        /// Null means not read yet; the IsAlarmMonitored and AutoUpdateData getters fill these from
        /// settings on first use, so each key is read from the XML once per instance.
        /// </summary>
        private bool? _isAlarmMonitored;

        private bool? _autoUpdateData;

        /// <summary>
        /// These separator caches test only for null, so a stored empty string counts as loaded and
        /// is not read again.
        /// </summary>
        private string _zhSplit;

        private string _zfhSplit;

        private string _fhSplit;

        private string _zhixuanSplit;

        private string _themeColor;

        /// <summary>
        /// Set in InitClient and nulled by Release; ClientTimerTick treats null as stopped.
        /// </summary>
        private Timer _clientTimer;

#region 抽象方法

        /// <summary>
        /// Called by InitClient after DataManager has been created and loaded, so an override can
        /// already read draw data.
        /// </summary>
        protected abstract CoreNormManager CreateNormManager();

        /// <summary>
        /// Called by InitClient, and again by DownloadStringCompleted if DataManager is null when a
        /// reply arrives.
        /// </summary>
        protected abstract LotteryDataSourceManager CreateDataSourceManager();

#endregion

#region 自定义事件

        /// <summary>
        /// Raised only through RaiseAlarmSettingChanged, with this client as the sender.
        /// </summary>
        public event EventHandler<CSEventArgs> AlarmSettingChanged;

        public static event EventHandler<CSEventArgs> ServiceError;

        #endregion


        /// <summary>
        /// Seconds between timer fetches; InitClient uses it for both the first delay and the
        /// period.
        /// </summary>
        public int ClientTimerTickInterval { get; private set; }


        public string SessionID { get; set; }


        /// <summary>
        /// GetCloudPlanData never sends this value on its own; it appends it to the query text only
        /// to compute the Sign value.
        /// </summary>
        public string SessionCode { get; set; }


        public int ServiceState { get; set; }


        public string ServiceParent { get; set; }


        public List<string> ServiceDisablePermissions { get; private set; }


        public UserExtendInfo UserInfo
        {
            get
            {
                return _userInfo;
            }
            set
            {
                _userInfo = value;
            }
        }


        /// <summary>
        /// InitClient points UserSettings and UserLotterySettings at the same SettingManager, so
        /// per-user and per-lottery keys share one XML file.
        /// </summary>
        public SettingManager UserSettings { get; private set; }


        public SettingManager UserLotterySettings { get; private set; }


        public CoreNormManager NormManager { get; private set; }


        public LotteryDataSourceManager DataManager { get; private set; }


        public LotteryCloudPlanManager CloudPlanManager { get; private set; }


        public LotteryTermPlanManager TermPlanManager { get; private set; }


        public XElement TermInfo { get; set; }


        public int TermSubUserCount { get; set; }


        public PlanQunFaFormat PlanQunFaFormatManager { get; private set; }


        /// <summary>
        /// Returns null until a user is set; otherwise it returns ConfigRootPath + UserName + "\"
        /// and creates that folder on any read where it is missing. ConfigRootPath must end with a
        /// separator, because nothing is inserted between it and the user name.
        /// </summary>
        public string UserFolderPath
        {
            get
            {
                if (UserInfo == null)
                {
                    return null;
                }
                string text = CoreApp.Current.ConfigRootPath + UserInfo.UserName + "\\";
                if (!Directory.Exists(text))
                {
                    Directory.CreateDirectory(text);
                }
                return text;
            }
        }


        /// <summary>
        /// Builds on UserFolderPath, so it is null when there is no user. For user abc and a
        /// lottery named X it yields &lt;root&gt;abc\X\ and creates that folder as well.
        /// </summary>
        public string UserLotteryFolderPath
        {
            get
            {
                if (UserFolderPath == null)
                {
                    return null;
                }
                string text = UserFolderPath + CoreApp.Current.CurrentLotteryInfo.Name + "\\";
                if (!Directory.Exists(text))
                {
                    Directory.CreateDirectory(text);
                }
                return text;
            }
        }


        /// <summary>
        /// True when the stored LocalAppVersion is lower than the running version; a missing key
        /// defaults to "0", so a fresh settings file counts as a first login.
        /// </summary>
        public bool IsFirstLogin
        {
            get
            {
                if (_localAppVersion == null)
                {
                    _localAppVersion = UserLotterySettings.GetAttributeValue<string>("LocalAppVersion", "0").GetVersion();
                }
                if (_localAppVersion < CoreApp.Current.AppVersion)
                {
                    // The read stores the running version, so the value loaded in a later session
                    // is no longer lower and that session's getter returns false.
                    UserLotterySettings.SetAttributeValue("LocalAppVersion", CoreApp.Current.AppVersion.ToString());
                    return true;
                }
                return false;
            }
        }


        public bool IsAlarmMonitored
        {
            get
            {
                if (!_isAlarmMonitored.HasValue)
                {
                    // Defaults to true when the attribute is absent.
                    _isAlarmMonitored = UserLotterySettings.GetAttributeValue("IsAlarmMonitored", true);
                }
                return _isAlarmMonitored.Value;
            }
            set
            {
                // This compares a bool? with a bool: before any read the cache is null, so the
                // first set writes to settings even when it matches the stored value.
                if (_isAlarmMonitored != value)
                {
                    _isAlarmMonitored = value;
                    UserLotterySettings.SetAttributeValue("IsAlarmMonitored", value.ToString());
                }
            }
        }


        public bool AutoUpdateData
        {
            get
            {
                if (!_autoUpdateData.HasValue)
                {
                    _autoUpdateData = UserLotterySettings.GetAttributeValue("AutoUpdateData", true);
                }
                return _autoUpdateData.Value;
            }
            set
            {
                if (_autoUpdateData != value)
                {
                    _autoUpdateData = value;
                    UserLotterySettings.SetAttributeValue("AutoUpdateData", value.ToString());
                }
            }
        }


        public string ZHSplit
        {
            get
            {
                if (_zhSplit == null)
                {
                    // With NumberStringLen 2 the default separator is a space; with 1 it is empty,
                    // so single-character numbers are written with nothing between them.
                    _zhSplit = UserLotterySettings.GetAttributeValue<string>("ZHSplit", CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1 ? " " : "");
                }
                return _zhSplit;
            }
            set
            {
                // Writes to settings only when the value differs; string == is ordinal, so a
                // change of case alone counts as a change.
                if (!(_zhSplit == value))
                {
                    _zhSplit = value;
                    UserLotterySettings.SetAttributeValue("ZHSplit", value);
                }
            }
        }


        public string ZFHSplit
        {
            get
            {
                if (_zfhSplit == null)
                {
                    _zfhSplit = UserLotterySettings.GetAttributeValue<string>("ZFHSplit", "+");
                }
                return _zfhSplit;
            }
            set
            {
                if (!(_zfhSplit == value))
                {
                    _zfhSplit = value;
                    UserLotterySettings.SetAttributeValue("ZFHSplit", value);
                }
            }
        }


        public string FHSplit
        {
            get
            {
                if (_fhSplit == null)
                {
                    _fhSplit = UserLotterySettings.GetAttributeValue<string>("FHSplit", CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1 ? " " : "");
                }
                return _fhSplit;
            }
            set
            {
                if (!(_fhSplit == value))
                {
                    _fhSplit = value;
                    UserLotterySettings.SetAttributeValue("FHSplit", value);
                }
            }
        }


        public string ZhiXuanSplit
        {
            get
            {
                if (_zhixuanSplit == null)
                {
                    _zhixuanSplit = UserLotterySettings.GetAttributeValue<string>("ZhiXuanSplit", " - ");
                }
                return _zhixuanSplit;
            }
            set
            {
                if (!(_zhixuanSplit == value))
                {
                    _zhixuanSplit = value;
                    UserLotterySettings.SetAttributeValue("ZhiXuanSplit", value);
                }
            }
        }


        public string ThemeColor
        {
            get
            {
                if (_themeColor == null)
                {
                    _themeColor = UserSettings.GetAttributeValue<string>("ThemeColor", "");
                }
                return _themeColor;
            }
            set
            {
                if (!(_themeColor == value))
                {
                    _themeColor = value;
                    UserSettings.SetAttributeValue("ThemeColor", value);
                }
            }
        }

        public string _shareUrlBase = "";

        /// <summary>
        /// Only stores the interval and an empty permission list; managers and settings stay null
        /// until InitClient runs.
        /// </summary>
        public CoreClient(int clientTimerTickInterval)
        {
            ClientTimerTickInterval = clientTimerTickInterval;
            ServiceDisablePermissions = new List<string>();
        }


        internal void InitClient()
        {
            // UserSettings doubles as the initialised marker, and Release leaves it set, so a
            // released client still cannot be initialised again.
            if (UserSettings != null)
            {
                throw new Exception("客户对象实例只能初始化一次！");
            }

            // The settings file lives in the data folder under the app base directory and is named
            // from Public.cName.
            UserSettings = new SettingManager(AppDomain.CurrentDomain.BaseDirectory + "data\\Demo_Settings_" + Public.cName + ".xml", true);
            UserLotterySettings = UserSettings;
            // Draw data is loaded before the other managers are built and before the first fetch
            // merges new rows into it.
            DataManager = CreateDataSourceManager();
            DataManager.LoadData();
            CloudPlanManager = new LotteryCloudPlanManager();
            TermPlanManager = new LotteryTermPlanManager();
            PlanQunFaFormatManager = new PlanQunFaFormat();
            NormManager = CreateNormManager();

            // Hook for derived clients; it runs after every manager exists and before the timer
            // starts.
            SetClientOtherInfo();

            // The first tick comes one interval after start and then once per interval; the
            // callback runs on a thread-pool thread, not the caller's.
            _clientTimer = new Timer(ClientTimerTick, null, TimeSpan.FromSeconds(Convert.ToInt32(ClientTimerTickInterval)), TimeSpan.FromSeconds(Convert.ToInt32(ClientTimerTickInterval)));

            // Fetches the draw list once, synchronously on the calling thread, with questType 0,
            // so a failure raises no DataUpdateError.
            CheckAppState(null, 0);
        }

        protected virtual void SetClientOtherInfo()
        {
        }

        /// <summary>
        /// Stops the timer first so that no new tick is scheduled against the nulled managers.
        /// DataManager, TermPlanManager and both settings managers are left in place.
        /// </summary>
        public void Release()
        {
            if (_clientTimer != null)
            {
                _clientTimer.Dispose();
                _clientTimer = null;
            }
            CloudPlanManager = null;
            PlanQunFaFormatManager = null;
            NormManager = null;
        }


        public void SetShareUrlBase(string urlBase)
        {
            _shareUrlBase = urlBase;
        }

        public string GetShareUrl(string safeCode = null)
        {
            return null;
        }

        /// <summary>
        /// Takes the MD5 of user name, lottery ID and safe code, lowercases it and keeps ten
        /// characters. A null, empty or blank safeCode is replaced by
        /// PlanQunFaFormatManager.WebSafeCode. UserInfo must be set, and the same three inputs give
        /// the same code.
        /// </summary>
        public string GetShareIniCode(string safeCode = null)
        {
            if (string.IsNullOrWhiteSpace(safeCode))
            {
                safeCode = PlanQunFaFormatManager.WebSafeCode;
            }
            return taltanor.Security.Cryptography.EncryptMD5(UserInfo.UserName + CoreApp.Current.CurrentLotteryInfo.ID + safeCode).ToLower()
                .Substring(0, 10);
        }

        public void RaiseAlarmSettingChanged(CSEventArgs e)
        {
            if (AlarmSettingChanged != null)
            {
                AlarmSettingChanged(this, e);
            }
        }

        /// <summary>
        /// Runs a full fetch synchronously; questType 1 makes a failed draw fetch raise
        /// DataUpdateError.
        /// </summary>
        public void UpdateData(Action<ObjectResult> callback = null)
        {
            CheckAppState(callback, 1);
        }

        /// <summary>
        /// Also refreshes the cloud plan; CheckAppState decides which result the callback receives.
        /// </summary>
        public void UpdateCloudPlan(Action<ObjectResult> callback = null)
        {
            CheckAppState(callback, 2);
        }

        /// <summary>
        /// CheckAppState handles questType 3 the same way as 1, because only questType 2 adds a
        /// step there.
        /// </summary>
        public void UpdateTermPlan(Action<ObjectResult> callback = null)
        {
            CheckAppState(callback, 3);
        }

        private void OnServiceError(string id, string remarks)
        {
            CoreApp.Current.Invoke(new Action(() =>
            {
                if (id == "-3")
                {
                    CoreApp.Current.Logoff();
                    CoreApp.Current.ShowMessage(remarks);
                }
                if (ServiceError != null)
                {
                    ServiceError(null, new CSEventArgs(id, remarks));
                }
            }));
        }

        /// <summary>
        /// Timer callback. It returns once Release has nulled the timer; otherwise it runs
        /// CheckAppState with no callback and questType 0.
        /// </summary>
        private void ClientTimerTick(object stata)
        {
            // 关闭了自动更新数据时，定时器不再取开奖数据
            if (_clientTimer == null || !AutoUpdateData)
            {
                return;
            }
            CheckAppState();
        }

        /// <summary>
        /// Every update request fetches and imports the draw list; a cloud-plan request (questType
        /// 2) then fetches the current cloud plan's data. The callback, when given, gets the result
        /// on the caller's thread. A failed draw fetch asked for by a caller (questType not 0)
        /// raises DataUpdateError; the timer's own fetches stay silent.
        /// </summary>
        private void CheckAppState(Action<ObjectResult> callback = null, int questType = 0)
        {
            // Blocks the calling thread for the whole HTTP round trip.
            var msg = GetDrawList(Public.cid);
            // Imports before the result is judged, so a failed first reply can still load the
            // local fallback file.
            DownloadStringCompleted(msg);
            // Success means a decoded reply whose code is "1". A null reply and a reply with an
            // error code get different remarks.
            ObjectResult result = (msg != null && msg.code == "1") ? new ObjectResult(1) : new ObjectResult(0, null, msg == null ? "开奖数据获取失败，请检查网络连接！" : "开奖数据获取失败：" + msg.msg);
            if (result.Result != 1 && questType != 0)
            {
                DataManager.RaiseDataUpdateError(result.Remarks);
            }
            // For a cloud-plan request the callback gets GetCloudPlanData's result instead of the
            // draw result. A failed draw fetch followed by a good plan fetch therefore reports
            // Result 1, and the draw failure shows only through DataUpdateError.
            if (questType == 2)
            {
                result = GetCloudPlanData();
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// 从登录服务(getud)取当前云端计划的数据，交给云端计划管理器
        /// </summary>
        private ObjectResult GetCloudPlanData()
        {
            try
            {
                // The query is signed as CloudPlanPage signs its list request: SHA-256 of the
                // query text followed by the session code.
                StringBuilder action = new StringBuilder();
                // The Guid makes every query text, and so every Sign, different; the plan is
                // picked by CloudPlanManager.PlanName.
                action.Append("Action=getud&Service=").Append(CoreApp.Current.ServiceID)
                    .Append("&SessionID=").Append(SessionID)
                    .Append("&Type=").Append(CoreApp.Current.CurrentLotteryInfo.ID)
                    .Append("&PageIndex=1&PageSize=1&PlanName=").Append(CloudPlanManager.PlanName)
                    .Append("&randmoncode=").Append(Guid.NewGuid());
                // The text hashed here must match the query that is sent; anything appended to the
                // query after this line falls outside the sign.
                var sign = taltanor.Security.Cryptography.EncryptSHA256(action + SessionCode);
                using (WebClient client = new WebClient() { Encoding = CoreApp.Current.ServiceEncoding })
                {
                    // The reply is XML whose root carries a Result attribute. Any value other than
                    // "1" returns Result 0, with the Remark attribute as the message.
                    XElement xRoot = XElement.Parse(client.DownloadString(CoreApp.Current.ActualServiceUrl + "?" + action + "&Sign=" + sign));
                    if (xRoot.Attribute("Result").Value != "1")
                    {
                        return new ObjectResult(0, null, xRoot.Attribute("Remark").Value);
                    }
                    var xPlanData = xRoot.Element("PlanData");
                    // A successful reply without a PlanData element still returns Result 1 and
                    // leaves the cloud plan unchanged.
                    if (xPlanData != null)
                    {
                        CloudPlanManager.UpdateCloudPlan(xPlanData);
                    }
                    return new ObjectResult(1);
                }
            }
            catch (Exception ex)
            {
                // Network errors, malformed XML and missing attributes all end here as Result 0
                // carrying the exception message.
                return new ObjectResult(0, null, ex.Message);
            }
        }

        /// <summary>
        /// Returns true whenever a reply was decoded, even one whose code is not "1"; only a null
        /// reply or a thrown exception gives false. Import errors don't count, since
        /// DownloadStringCompleted catches its own.
        /// </summary>
        public bool RefushData()
        {
            try
            {
                var msg = GetDrawList(Public.cid);
                DownloadStringCompleted(msg);
                if (msg != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts to app/index/getDrawList for game cid, asking for count rows (100 by default).
        /// </summary>
        private TyResultModel GetDrawList(string cid, int count = 100)
        {
            // The same cid and count are passed twice, as a dictionary and as a query string in
            // the same order. GenerateRequest takes both and returns the URL suffix (parames) and
            // the posted body (data).
            Dictionary<string, string> param = new Dictionary<string, string>() { { "cid", cid }, { "count", count.ToString() } };
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("cid={0}&count={1}", cid, count.ToString());
            RequestModel model = RequestModel.GenerateRequest(stringBuilder.ToString(), param);
            var url = string.Format("{0}/{1}", Public.apiUrl, "app/index/getDrawList" + model.parames);
            // Returns whatever DecodeResult yields for the reply; the callers in this class treat
            // null as no response.
            return HttpResponse.DecodeResult(HttpResponse.JsonPostRequest(model.data, url, null, 20000));
        }

        /// <summary>
        /// Same request pattern as GetDrawList, sent to app/message/newsList with is_new and type
        /// both "0". The caller gets the decoded model and checks it itself.
        /// </summary>
        public TyResultModel GetNotice()
        {
            Dictionary<string, string> param = new Dictionary<string, string>() { { "is_new", "0" }, { "type", "0" } };
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("is_new={0}&type={1}", "0", "0");
            RequestModel model = RequestModel.GenerateRequest(stringBuilder.ToString(), param);
            var url = string.Format("{0}/{1}", Public.apiUrl, "app/message/newsList" + model.parames);
            return HttpResponse.DecodeResult(HttpResponse.JsonPostRequest(model.data, url, null, 20000));
        }

        /// <summary>
        /// Builds the request from an empty query with no parameters, then posts it to the lotsList
        /// path.
        /// </summary>
        public TyResultModel GetlotsList()
        {
            RequestModel model = RequestModel.GenerateRequest("", null);
            var url = string.Format("{0}/{1}", Public.apiUrl, "/app/index/lotsList" + model.parames);
            return HttpResponse.DecodeResult(HttpResponse.JsonPostRequest(model.data, url, null, 20000));
        }

        /// <summary>
        /// Turns one decoded draw-list reply into DataManager rows. Public.isOne marks the first
        /// reply; both branches clear it, so only a reply that finds it set can use the fallback
        /// file.
        /// </summary>
        private void DownloadStringCompleted(TyResultModel sender)
        {
            if (CoreApp.Current == null || sender == null)
                return;
            // A failed first reply falls back to <startup folder>\data\<lottery ID>_data.xml. If
            // that file is missing, nothing is imported and the flag is still cleared.
            if (Public.isOne && sender.code != "1")
            {
                var local_xml_path = System.Windows.Forms.Application.StartupPath + "\\data\\" + CoreApp.Current.CurrentLotteryInfo.ID + "_data.xml";
                if (File.Exists(local_xml_path))
                {

                    XDocument doc = XDocument.Load(local_xml_path);
                    if (doc != null)
                    {
                        // Each row element must carry expect, opencode and opentime attributes;
                        // this branch sits outside the try, so a missing attribute throws from
                        // this method.
                        var list = doc.Root.Elements("row").ToList();
                        if (list.Count > 0)
                        {

                            StringBuilder sb = new StringBuilder();
                            foreach (var v in list)
                            {
                                sb.Append(v.Attribute("expect").Value.Replace("-", ""));
                                sb.Append("\t");
                                sb.Append(v.Attribute("opencode").Value.Replace('|', ','));
                                sb.Append("\t");
                                sb.Append(v.Attribute("opentime").Value);
                                sb.Append("\r\n");
                            }
                            // Fallback rows are imported and the new-numbers sound plays, but
                            // SaveData is not called on this path.
                            DataManager.ImportData(sb.ToString(), new string[] { "\t" }, new string[] { ",", "|", " " }, true);
                            CoreApp.Current.PlayNewNumbersSound();
                        }

                    }
                }
                Public.isOne = false;
                return;
            }
            Public.isOne = false;
            try
            {
                // If data is not a JSON array or a row lacks a key, the code throws before
                // ImportData, so that reply adds no rows and the exception is discarded below.
                JArray jsonVal = JArray.Parse(sender.data.ToString());
                if (jsonVal != null)
                {
                    if (DataManager == null)
                    {
                        DataManager = CreateDataSourceManager();
                    }

                    // An empty array imports and saves nothing.
                    if (jsonVal.Count != 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        System.Collections.Generic.List<JToken> utList = jsonVal.ToList<JToken>();
                        // Walks the array from last to first, so rows reach ImportData in the
                        // reverse of the array order.
                        for (int i = utList.Count - 1; i >= 0; i--)
                        {
                            JToken jToken = utList[i];
                            string expect = jToken["issue"].ToString();
                            // draw is space-separated: "3 8 1" splits into three items and is
                            // joined back as "3,8,1", and any '|' inside an item becomes a comma
                            // below.
                            string[] opencodes = jToken["draw"].ToString().Split(' ');
                            string opentime = jToken["draw_time"].ToString();
                            string strContent = "";
                            List<string> builderList;
                            builderList = new List<string>();
                            foreach (string builderItem in opencodes)
                            {
                                builderList.Add(builderItem);
                            }
                            strContent = String.Join(",", builderList);

                            // Hyphens are removed from the issue, so 123-045 becomes 123045.
                            sb.Append(expect.Replace("-", ""));
                            sb.Append("\t");
                            sb.Append(strContent.Replace('|', ','));
                            sb.Append("\t");
                            sb.Append(opentime);
                            sb.Append("\r\n");
                        }
                        // Tab is passed as the column separator, and comma, pipe or space as the
                        // separators between numbers, matching the lines built above.
                        DataManager.ImportData(sb.ToString(), new string[] { "\t" }, new string[] { ",", "|", " " }, true);
                        
                        // Saved after each non-empty import, unlike the fallback path.
                        DataManager.SaveData();
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (CoreApp.Current == null)
            {
                return;
            }

            var userState = e.UserState as List<object>;
            var callback = userState[0] as Action<ObjectResult>;
            var questType = (int)userState[1];

            if (Public.isOne && e.Error != null)
            {
                var local_xml_path = System.Windows.Forms.Application.StartupPath + "\\data\\" + CoreApp.Current.CurrentLotteryInfo.ID + "_data.xml";
                if (File.Exists(local_xml_path))
                {

                    XDocument doc = XDocument.Load(local_xml_path);
                    if (doc != null)
                    {
                        var list = doc.Root.Elements("row").ToList();
                        if (list.Count > 0)
                        {

                            StringBuilder sb = new StringBuilder();
                            foreach (var v in list)
                            {
                                sb.Append(v.Attribute("expect").Value.Replace("-", ""));
                                sb.Append("\t");
                                sb.Append(v.Attribute("opencode").Value.Replace('|', ','));
                                sb.Append("\t");
                                sb.Append(v.Attribute("opentime").Value);
                                sb.Append("\r\n");
                            }
                            DataManager.ImportData(sb.ToString(), new string[] { "\t" }, new string[] { ",", "|", " " }, true);
                        }

                    }
                }

                Public.isOne = false;
                return;
            }
            Public.isOne = false;
            try
            {
                JArray jsonVal = JArray.Parse(e.Result);
                if (jsonVal != null)
                {
                    if (DataManager == null)
                    {
                        DataManager = CreateDataSourceManager();
                    }

                    if (jsonVal.Count != 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        System.Collections.Generic.List<JToken> utList = jsonVal.ToList<JToken>();
                        for (int i = utList.Count - 1; i >= 0; i--)
                        {
                            JToken jToken = utList[i];
                            string expect = jToken["expect"].ToString();
                            JToken[] opencodes = jToken["opencode"].ToArray<JToken>();
                            string opentime = jToken["opentime"].ToString();
                            string strContent = "";
                            List<string> builderList;
                            string nowYear = DateTime.Now.Year.ToString();
                            builderList = new List<string>();
                            foreach (JToken builderItem in opencodes)
                            {
                                builderList.Add(builderItem.ToString());
                            }
                            strContent = String.Join(",", builderList);
                            if (expect.Substring(0, 4) == nowYear)
                            {
                                sb.Append(expect.Substring(2, expect.Length - 2).Replace("-", ""));
                            }
                            else
                            {
                                sb.Append(expect.Replace("-", ""));
                            }
                            
                            sb.Append("\t");
                            sb.Append(strContent.Replace('|', ','));
                            sb.Append("\t");
                            sb.Append(opentime);
                            sb.Append("\r\n");
                        }
                        DataManager.ImportData(sb.ToString(), new string[] { "\t" }, new string[] { ",", "|", " " }, true);
                        DataManager.SaveData();
                    }
                }

                if (callback != null)
                {
                    callback(new ObjectResult(0, null, null, null)
                    {
                        Result = 1,
                        Remarks = "",
                    });
                }
            }
            catch (Exception)
            {

            }
            
        }
    }

}
