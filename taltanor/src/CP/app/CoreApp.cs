/*
 * Base for the application object: one subclass instance is registered once as the process-wide
 * current app, and LoadData must run before most other members are used. LoadData reads names,
 * links and flags from the XML returned by AppConfig, builds software levels and lottery
 * descriptions, sets ConfigRootPath and fills the fixed bonus table. User settings such as service
 * address and sound tips are read lazily from Settings.xml on first access and written back
 * whenever they change. Login and Logoff track one client and rebuild the displayed full name, and
 * the busy events let the UI show or hide a waiting window.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Xml.Linq;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// Derived classes supply AppConfig and the UI hooks (sound, messages, login callbacks), while
    /// this class owns the shared state and the order in which it is built.
    /// </summary>
    public abstract class CoreApp
    {
        /// <summary>
        /// 当前应用
        /// </summary>
        public static CoreApp Current { get; set; }

        /// <summary>
        /// 当前应用（LotteryApp）
        /// </summary>
        public static taltanor.CP.core.LotteryApp CurApp { get { return Current as taltanor.CP.core.LotteryApp; } }

        /// <summary>
        /// 应用名字
        /// </summary>
        public string AppName { get; private set; }


        /// <summary>
        /// 应用全名
        /// </summary>
        public string AppFullName { get; protected set; }

        /// <summary>
        /// 内部名字
        /// </summary>
        public string AppInnerName { get; private set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string AppBrand { get; private set; }

        /// <summary>
        /// 公司
        /// </summary>
        public string CompanyName { get; private set; }

        /// <summary>
        /// 应用版本
        /// </summary>
        public Version AppVersion { get; private set; }

        /// <summary>
        /// 应用更新日期
        /// </summary>
        public DateTime AppUpdateDate { get; private set; }

        /// <summary>
        /// 在线升级WEB服务地址
        /// </summary>
        public string UpdateUrl { get; private set; }

        /// <summary>
        /// 公司的URL
        /// </summary>
        public string CompanyUrl { get; private set; }

        /// <summary>
        /// 产品URL
        /// </summary>
        public string ProductUrl { get; private set; }
        /// <summary>
        /// 开放平台APIURL
        /// </summary>
        public string ApiUrl { get; private set; }

        /// <summary>
        /// 注册URL
        /// </summary>
        public string RegisterUrl { get; private set; }


        /// <summary>
        /// 找回密码的URL
        /// </summary>
        public string ResetPwdUrl { get; private set; }

        /// <summary>
        /// 修改密码的URL
        /// </summary>
        public string ChangePwdUrl { get; private set; }

        /// <summary>
        /// 购买URL
        /// </summary>
        public string BuyUrl { get; private set; }

        /// <summary>
        /// 联系方式的URL
        /// </summary>
        public string ContactUrl { get; private set; }
        /// <summary>
        /// 彩种的一些基本信息数组。包括彩种名称、游戏期数等
        /// </summary>
        public static List<Models.VarietyModel> VarietyModels { get; set; } = new List<Models.VarietyModel>();

        /// <summary>
        /// 联系方式的QQ
        /// </summary>
        public string ContactQQ { get; set; }

        /// <summary>
        /// 联系方式的QQ的URL
        /// </summary>
        public string ContactQQUrl { get; set; }

        /// <summary>
        /// 软件列表的URL
        /// </summary>
        public string SoftListUrl { get; private set; }

        public string SoftListName { get; private set; }
        /// <summary>
        /// 软件首页轮播图片地址
        /// </summary>
        public string NewsUrl { get; set; }
        /// <summary>
        /// 图片的高度
        /// </summary>
        public double NewsHeight { get; set; }
        /// <summary>
        /// 图片的宽度
        /// </summary>
        public double NewsWidth { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; private set; }

        /// <summary>
        /// 当前客户端对象，如果还没登录则为null
        /// </summary>
        public CoreClient CurrentClient { get; private set; }

        /// <summary>
        /// 服务终端产品代码标识符
        /// </summary>
        public string ServiceID { get; private set; }

        /// <summary>
        /// 从彩票网址获取彩种VIP服务器列表的URL。
        /// </summary>
        public string IndexServiceUrl { get; private set; }

        /// <summary>
        /// 服务日志处理的编码集，暂时设为UTF-8
        /// </summary>
        public virtual Encoding ServiceEncoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }

        /// <summary>
        /// 本系统配置文件根目录
        /// </summary>
        public virtual string ConfigRootPath { get; protected set; }

        /// <summary>
        /// 应用系统的轮询时间间隔
        /// </summary>
        public virtual int AppTimerTickInterval
        {
            get { return 5; }
        }

        /// <summary>
        /// 所有的软件等级名称字典
        /// </summary>
        public Dictionary<int, string> AllSoftLevels { get; private set; }

        /// <summary>
        /// 是否允许试用
        /// </summary>
        public bool AllowTry { get; private set; }

        /// <summary>
        /// Cache for ServiceUrl; null means Settings.xml has not been read yet, while an empty
        /// string is a loaded value and is never re-read.
        /// </summary>
        string _serviceUrl;

        /// <summary>
        /// 当前的VIP服务器接入地址
        /// </summary>
        public string ServiceUrl
        {
            get
            {
                // AppSettings is null until ConfigRootPath is set by LoadData, so this getter
                // needs LoadData to have run first.
                if (_serviceUrl == null)
                    _serviceUrl = AppSettings.GetAttributeValue<string>("ServiceUrl", "");
                return _serviceUrl;
            }
            set
            {
                // Unchanged values return early, so the settings file is written only on a real
                // change.
                if (_serviceUrl == value)
                    return;
                _serviceUrl = value;
                AppSettings.SetAttributeValue("ServiceUrl", value);
            }
        }

        /// <summary>
        /// Cache for ServiceIP, lazy in the same way as _serviceUrl: null means not yet loaded.
        /// </summary>
        string _serviceIP;

        /// <summary>
        /// 当前的VIP服务器接入地址
        /// </summary>
        public string ServiceIP
        {
            get
            {
                if (_serviceIP == null)
                    _serviceIP = AppSettings.GetAttributeValue<string>("ServiceIP", "");
                return _serviceIP;
            }
            set
            {
                if (_serviceIP == value)
                    return;
                _serviceIP = value;
                AppSettings.SetAttributeValue("ServiceIP", value);
            }
        }


        /// <summary>
        /// 实际连接的VIP服务器地址，主要显示用
        /// </summary>
        public string ActualServiceUrl { get; set; }

        /// <summary>
        /// Created on first access to AppSettings and kept for the life of the app.
        /// </summary>
        SettingManager _appSettings;

        /// <summary>
        /// 应用程序配置管理器
        /// </summary>
        public SettingManager AppSettings
        {
            get
            {
                // ConfigRootPath acts only as a readiness flag here; the file itself lives in the
                // program's base directory, not under ConfigRootPath.
                if (_appSettings == null && !string.IsNullOrEmpty(ConfigRootPath))
                    _appSettings = new SettingManager(AppDomain.CurrentDomain.BaseDirectory + "Settings.xml", true);
                return _appSettings;
            }
        }


        /// <summary>
        /// Nullable so that "not yet read" differs from a stored false.
        /// </summary>
        bool? _enableSoundTip;

        /// <summary>
        /// 启用声音提示
        /// </summary>
        public bool EnableSoundTip
        {
            get
            {
                if (_enableSoundTip == null)
                    _enableSoundTip = AppSettings.GetAttributeValue<bool>("EnableSoundTip", true);
                return _enableSoundTip.Value;
            }
            set
            {
                if (_enableSoundTip == value)
                    return;
                _enableSoundTip = value;
                // Stored as the text of the bool, which is the form the getter reads back.
                AppSettings.SetAttributeValue("EnableSoundTip", value.ToString());
            }
        }


        #region 应用事件及处理

        /// <summary>
        /// 处于繁忙状态的事件，主要用于处理繁忙窗口的显示
        /// </summary>
        public event EventHandler<CSEventArgs> BeginBusy;


        /// <summary>
        /// 处于繁忙状态的事件结束，主要用于处理繁忙窗口的隐藏
        /// </summary>
        public event EventHandler<CSEventArgs> EndBusy;


        private bool _IsBusy = false;
        /// <summary>
        /// 当前应用是否处于繁忙状态
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            private set { _IsBusy = value; }
        }

        #endregion
        /// <summary>
        /// 彩种信息集合
        /// </summary>
        public List<LotteryInfo> AllLotteryInfos { get; private set; }


        /// <summary>
        /// 各彩种奖金返点集合
        /// </summary>
        private Dictionary<string, double> _Bonus;

        /// <summary>
        /// Replaced as a whole by LoadBonus during LoadData and null before that.
        /// </summary>
        public Dictionary<string, double> Bonus
        {
            get { return _Bonus; }
            set { _Bonus = value; }
        }

        LotteryInfo _currentLotteryInfo;

        /// <summary>
        /// 当前的彩种信息
        /// </summary>
        public LotteryInfo CurrentLotteryInfo
        {
            get
            {
                // Before LoadData has built the list there is nothing to pick, so null is returned
                // and the cache stays empty.
                if (AllLotteryInfos == null)
                    return null;
                if (_currentLotteryInfo == null)
                    _currentLotteryInfo = AllLotteryInfos.FirstOrDefault(x => x.ID == Public.cName);
                return _currentLotteryInfo;
            }
            set
            {
                if (_currentLotteryInfo == value)
                    return;
                var old = _currentLotteryInfo;
                _currentLotteryInfo = value;
                // The new value is saved to settings before listeners are told, so handlers
                // already see the stored name.
                AppSettings.SetAttributeValue("CurrentLotteryInfo", value == null ? "" : value.Name);
                if (CurrentLotteryInfoChanged != null)
                    CurrentLotteryInfoChanged(this, new CSValueChangedEventArgs(value, old));
            }
        }

        /// <summary>
        /// 当前彩种值发生变化，更新发行相关彩种信息
        /// </summary>
        public event EventHandler<CSValueChangedEventArgs> CurrentLotteryInfoChanged;


        //设置当前应用程序
        public static void SetCurrentApplication(CoreApp app)
        {
            // Registering a second instance throws, which keeps Current and every CurApp cast
            // pointing at one object for the whole run.
            if (CoreApp.Current != null) { throw new Exception("当前应用对象只能赋值一次！"); }
            CoreApp.Current = app;
        }

        //加载数据
        public void LoadData()
        {
            // Each required element is read with .Value directly, so a missing element throws
            // NullReferenceException and stops loading; Remarks is the only optional one.
            AppName = AppConfig.Element("AppName").Value; //频道软件名称：类型名称

            Configuration rootC = ConfigurationManager.OpenExeConfiguration("Update.exe");
            // The version comes from the "version" app setting in the configuration of Update.exe
            // in the program folder; Version.Parse throws if it is missing or malformed.
            AppVersion = Version.Parse(rootC.AppSettings.Settings["version"].Value);//从升级管理器获取版本号

            // Placeholder name until Login or Logoff rebuilds it with level and version.
            AppFullName = AppName + " ";
            AppInnerName = AppConfig.Element("AppInnerName").Value;
            AppUpdateDate = Convert.ToDateTime(AppConfig.Element("AppUpdateDate").Value);
            AppBrand = AppConfig.Element("AppBrand").Value;
            CompanyName = AppConfig.Element("CompanyName").Value;

            CompanyUrl = AppConfig.Element("CompanyUrl").Value;
            ProductUrl = AppConfig.Element("ProductUrl").Value;
            BuyUrl = AppConfig.Element("BuyUrl").Value;
            RegisterUrl = AppConfig.Element("RegisterUrl").Value;
            ResetPwdUrl = AppConfig.Element("ResetPwdUrl").Value;
            ChangePwdUrl = AppConfig.Element("ChangePwdUrl").Value;
            ContactUrl = AppConfig.Element("ContactUrl").Value;
            SoftListUrl = AppConfig.Element("SoftListUrl").Value;
            SoftListName = AppConfig.Element("SoftListName").Value;
            UpdateUrl = AppConfig.Element("UpdateUrl").Value;
            ServiceID = AppConfig.Element("ServiceID").Value;
            IndexServiceUrl = AppConfig.Element("IndexServiceUrl").Value;
            ContactQQ = AppConfig.Element("ContactQQ").Value;
            ApiUrl = AppConfig.Element("ApiUrl").Value;

            // The chat link is built by inserting ContactQQ into a fixed query string.
            ContactQQUrl = "http://wpa.qq.com/msgrd?v=3&uin=" + ContactQQ + "&site=qq&menu=yes"; //QQ聊天地址
            //是否连接体验VIP服务器帐号
            AllowTry = Convert.ToBoolean(AppConfig.Element("AllowTry").Value);

            var remark = AppConfig.Element("Remarks");
            if (remark != null)
                Remarks = remark.Value;
            // Software levels must exist before Login, which reads their keys.
            AllSoftLevels = InitAllSoftLevels();
            // Reads the static VarietyModels, so that list must be filled before LoadData or no
            // lotteries are created.
            AllLotteryInfos = InitLotteryInfos();
            // Example: with CompanyInnerName "X" and AppInnerName "Y" this becomes the user's
            // Documents folder plus \X\Y\ with a trailing backslash; once set, AppSettings can be
            // created.
            ConfigRootPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + AppConfig.Element("CompanyInnerName").Value + @"\" + AppInnerName + @"\";
            // Runs after every field above is set, so overrides can build on any of them.
            SetAppOtherInfo();
            LoadBonus();
        }

        //加载各奖金比例
        private void LoadBonus()
        {
            // Fixed amounts keyed by play-type name, independent of the XML config; each star
            // level of direct selection is ten times the one before (194, 1940, 19400).
            Dictionary<string, double> _bonus = new Dictionary<string, double>();
            _bonus.Add("定位胆", 19.4);
            _bonus.Add("二星直选", 194);
            _bonus.Add("三星直选", 1940);
            _bonus.Add("四星直选", 19400);
            _bonus.Add("五星直选", 194000);
            _bonus.Add("二星组选", 88);
            _bonus.Add("三星组三", 640);
            _bonus.Add("三星组六", 320);
            _bonus.Add("二星不定位", 11);
            _bonus.Add("三星不定位", 7);
            _bonus.Add("四星不定位", 4.8);
            _bonus.Add("五星不定位", 3.8);
            Bonus = _bonus;

        }

        /// <summary>
        /// 初始化应用系统彩种信息集合
        /// </summary>
        /// <returns></returns>
        private List<LotteryInfo> InitLotteryInfos()
        {
            // Maps each group name to positions in the flat allNumberInfo list rather than to
            // copies.
            Dictionary<string, List<int>> groupInfo = new Dictionary<string, List<int>>();
            List<LotteryNumberInfo> allNumberInfo = new List<LotteryNumberInfo>();

            foreach (XElement allElement in AppConfig.Element("LotteryInfos").Element("NumberInfos").Elements("Group"))
            {
                List<int> numberInfoIndexs = new List<int>();
                foreach (XElement groupElement in allElement.Elements("NumberInfo"))
                {
                    // The index is taken before the Add, so it is the new item's position; for
                    // groups of 3 and 2 NumberInfo elements this gives [0,1,2] and [3,4].
                    numberInfoIndexs.Add(allNumberInfo.Count);
                    allNumberInfo.Add(new LotteryNumberInfo(
                                            groupElement.Attribute("Name").Value,
                                            Convert.ToInt32(groupElement.Attribute("MaxValue").Value),
                                            Convert.ToInt32(groupElement.Attribute("MinValue").Value)
                                            ));
                }
                // A repeated group name throws ArgumentException from Dictionary.Add.
                groupInfo.Add(allElement.Attribute("Name").Value, numberInfoIndexs);
            }

            LotteryArrangement arrangement = LotteryArrangement.RepeatPermutation;
            XAttribute attr = AppConfig.Element("LotteryInfos").Element("NumberInfos").Attribute("Arrangement");
            // The attribute holds the enum's integer value; without it RepeatPermutation is used.
            if (attr != null)
                arrangement = (LotteryArrangement)Convert.ToInt32(attr.Value);
            List<LotteryInfo> list = new List<LotteryInfo>();
            // Every lottery shares the same number layout and groups; only code, name, term
            // figures and the pk10 flag differ.
            foreach (Models.VarietyModel node in VarietyModels)
            {
                int tcount = int.MaxValue;
                tcount = node.TermClycle;
                int tzoffset = 0;
                // The term width is the digit count of TermClycle, e.g. 120 gives 3; type "pk10"
                // passes 2 and any other type passes 1.
                LotteryInfo fc3dInfo = new LotteryInfo(node.Code, node.Name,
                    allNumberInfo, groupInfo, arrangement, node.TermClycle.ToString().Length, node.Type == "pk10" ? 2 : 1, tcount, tzoffset);
                list.Add(fc3dInfo);
            }
            return list;
        }


        //初始化所有的软件等级代码
        protected Dictionary<int, string> InitAllSoftLevels()
        {
            Dictionary<int, string> allSoftLevels = new Dictionary<int, string>();
            // A repeated ID throws from Dictionary.Add, and a missing ID or Name attribute throws
            // NullReferenceException.
            foreach (XElement level in AppConfig.Element("SoftLevels").Elements("Level"))
            {
                allSoftLevels.Add(Convert.ToInt32(level.Attribute("ID").Value), level.Attribute("Name").Value);
            }
            return allSoftLevels;
        }


        //抽象成员
        public abstract XElement AppConfig { get; }
        /// <summary>
        /// Called at the end of Login, after the client is initialised and AppFullName updated.
        /// </summary>
        protected abstract void OnLogin(CoreClient newClient);
        /// <summary>
        /// Called at the end of Logoff, after the client is released and cleared.
        /// </summary>
        protected abstract void OnLogoff();
        public abstract void Quit();
        public abstract void Invoke(Delegate action);
        public abstract void ShowMessage(string message);
        public abstract void PlayStartSound();
        public abstract void PlayNewNumbersSound();
        public abstract void PlayAlarmSound();
        public abstract void PlayDingdongSound();
        public abstract void ShowUpdateNote();



        //设置系统其它信息，如其它软件版本间的跳转URL
        protected virtual void SetAppOtherInfo()
        {

        }


        //登录
        public void Login(CoreClient newClient)
        {
            // A second Login while a client is set does nothing, so Logoff must run before
            // switching clients.
            if (CurrentClient == null)
            {
                CurrentClient = newClient;
                CurrentClient.InitClient();

                // Min and Max throw InvalidOperationException if the config defines no levels.
                int minId = AllSoftLevels.Keys.Min();
                int maxId = AllSoftLevels.Keys.Max();

                // ServiceState is clamped into the key range: with keys 0, 1 and 2, a state of 5
                // becomes 2 and -1 becomes 0.
                int curId = CurrentClient.ServiceState < minId ? minId : CurrentClient.ServiceState;
                curId = curId > maxId ? maxId : curId;

                // Clamping does not guarantee a key; with keys 0 and 2 a state of 1 stays 1 and
                // falls to the name without a level.
                if (AllSoftLevels.ContainsKey(curId) == true)
                {
                    if (!string.IsNullOrWhiteSpace(AllSoftLevels[curId]))
                    {
                        AppFullName = AppName + " " + AllSoftLevels[curId] + " " + AppVersion.ToString();
                    }
                    else
                    {
                        AppFullName = AppName + " " + AppVersion.ToString();
                    }
                }
                else
                {
                    AppFullName = AppName + " " + AppVersion.ToString();
                }

                OnLogin(newClient);
            }
        }

        /// <summary>
        /// 注销
        /// </summary>
        public void Logoff()
        {
            // Does nothing when no one is logged in, so repeated calls are harmless.
            if (CurrentClient != null)
            {
                CurrentClient.Release();
                CurrentClient = null;

                // Back to the name without a level, matching the logged-out state.
                AppFullName = AppName + " " + AppVersion.ToString();

                OnLogoff();
            }
        }

        //抛出繁忙状态开始事件
        public void RaiseBeginBusy(object sender, int id = 0, string message = "请稍候...", object tag = null)
        {
            // Begin and end share the lock on this instance, so IsBusy and the matching event are
            // set together; handlers run while the lock is held.
            lock (this)
            {
                IsBusy = true;
                if (BeginBusy != null)
                    BeginBusy(sender, new CSEventArgs(id, message, tag));
            }
        }


        //抛出繁忙状态结束事件
        public void RaiseEndBusy(object sender, int id = 0, string message = null, object tag = null)
        {
            lock (this)
            {
                // There is no counting, so one end call clears the busy state even after several
                // begin calls.
                IsBusy = false;
                if (EndBusy != null)
                    EndBusy(sender, new CSEventArgs(id, message, tag));
            }
        }
    }


    /// <summary>
    /// Typed layer over CoreApp: T is the concrete app, K the client type, V extra settings built
    /// from the config.
    /// </summary>
    public abstract class CoreApp<T, K, V> : CoreApp
        where T : CoreApp
        where K : CoreClient
    {
        /// <summary>
        /// Hides the base CurApp; returns null when Current is not a T.
        /// </summary>
        public static T CurApp { get { return CoreApp.Current as T; } }
        public K CurClient { get { return CurrentClient as K; } }
        public V ExtendProperties { get; private set; }

        /// <summary>
        /// 派生应用类初始化扩展属性的回调方法，注意，此方法被执行时外部属性尚未初始化！
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        protected abstract V InitExtendProperties(XElement config);

        public CoreApp()
        {
            // Runs in the base constructor before the derived constructor body, so the AppConfig
            // override and InitExtendProperties must work without anything the derived constructor
            // would set.
            ExtendProperties = InitExtendProperties(AppConfig);
        }
    }

}
