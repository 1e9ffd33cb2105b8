/*
 * Backs the screen where a lottery is chosen. The constructor starts a background load that
 * requests the lottery list, groups it by category into VarietyTypeModels and collects hot entries
 * into HostVarietyTypeModels. That load then hands the list to CoreApp and registers the
 * "UpdateCancel" and "UpdateStart" messenger handlers. SelectCommand first calls CheckUpdate: a
 * newer server version shows the update prompt, otherwise the chosen lottery is made current, a
 * login dialog runs and the lottery window replaces this one.
 */
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.lottery;
using taltanor.Messenger;
using taltanor.Models;
using taltanor.myThemes;
using taltanor.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace taltanor.ViewModels
{
    public class SelectMainVModel : ModelBase
    {
        #region 属性
        /// <summary>
        /// Control
        /// </summary>
        public SelectMain selectMain;
        /// <summary>
        /// 玩法彩种列表
        /// </summary>
        private ObservableCollection<VarietyTypeModel> varietyTypeModels;
        /// <summary>
        /// 热门推荐彩种
        /// </summary>
        private ObservableCollection<VarietyModel> hostVarietyTypeModels;
        /// <summary>
        /// 彩种加载是否显示
        /// </summary>
        private Visibility loadingVs = Visibility.Collapsed;
        /// <summary>
        /// 彩种1默认
        /// </summary>
        private Visibility loading1Vs;
        /// <summary>
        /// 彩种2加载
        /// </summary>
        private Visibility loading2Vs;

        /// <summary>
        /// 更新提示是否显示
        /// </summary>
        private Visibility updateVs = Visibility.Collapsed;
        /// <summary>
        /// 彩种分类
        /// </summary>
        public Dictionary<string, string> types = new Dictionary<string, string>();
        /// <summary>
        /// 缓存彩种
        /// </summary>
        private List<VarietyModel> cacheVarietyTypeModels;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectMainVModel()
        {
            // Loading runs off the UI thread; the message box and exit inside LoadData are
            // marshalled through the Dispatcher.
            Thread thread = new Thread(new ThreadStart(LoadData)) { IsBackground = true };
            thread.Start();
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// Data
        /// </summary>
        public ObservableCollection<VarietyTypeModel> VarietyTypeModels
        {
            // Lazily created, so bindings see an empty collection until LoadData replaces it with
            // a new instance through the setter, which raises the change notification.
            get { return varietyTypeModels ?? (varietyTypeModels = new ObservableCollection<VarietyTypeModel>()); }
            set
            {
                varietyTypeModels = value;
                this.OnPropertyChanged("VarietyTypeModels");
            }
        }

        /// <summary>
        /// Data
        /// </summary>
        public ObservableCollection<VarietyModel> HostVarietyTypeModels
        {
            get { return hostVarietyTypeModels ?? (hostVarietyTypeModels = new ObservableCollection<VarietyModel>()); }
            set
            {
                hostVarietyTypeModels = value;
                this.OnPropertyChanged("HostVarietyTypeModels");
            }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public string VersionCode { get; set; }

        /// <summary>
        /// 版本名
        /// </summary>
        public string VersionName { get; set; }

        /// <summary>
        /// 彩种加载是否显示
        /// </summary>
        public Visibility LoadingVs
        {
            get { return loadingVs; }
            set
            {
                loadingVs = value;
                this.OnPropertyChanged("LoadingVs");
            }
        }

        /// <summary>
        /// 彩种1默认
        /// </summary>
        public Visibility Loading1Vs
        {
            get { return loading1Vs; }
            set
            {
                loading1Vs = value;
                this.OnPropertyChanged("Loading1Vs");
            }
        }

        /// <summary>
        /// 彩种2加载
        /// </summary>
        public Visibility Loading2Vs
        {
            get { return loading2Vs; }
            set
            {
                loading2Vs = value;
                this.OnPropertyChanged("Loading2Vs");
            }
        }

        /// <summary>
        /// 更新提示是否显示
        /// </summary>
        public Visibility UpdateVs
        {
            get { return updateVs; }
            set
            {
                updateVs = value;
                this.OnPropertyChanged("UpdateVs");
            }
        }

        /// <summary>
        /// 彩种列表
        /// </summary>
        public List<VarietyModel> CacheVarietyTypeModels
        {
            get { return cacheVarietyTypeModels ?? (cacheVarietyTypeModels = new List<VarietyModel>()); }
            set
            {
                cacheVarietyTypeModels = value;
                this.OnPropertyChanged("CacheVarietyTypeModels");
            }
        }
        #endregion

        #region 加载数据
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                #region 获取返回彩种列表Post
                TyResultModel info = null;
                RequestModel param = RequestModel.GenerateRequest("");
                var url = string.Format("{0}/{1}", Public.apiUrl, "/app/index/pcLotsList" + param.parames);
                info = HttpResponse.DecodeResult(HttpResponse.JsonPostRequest(param.data, url));
                if (info == null)
                {
                    // Without the lottery list nothing can be selected, so the process ends once
                    // the message box is dismissed; both happen on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CSMessageBox.Show("获取彩种失败，请检查网络重试！","信息提示");
                            Environment.Exit(0);
                            return;
                        }));
                    return;
                }
                var obj = Newtonsoft.Json.Linq.JObject.Parse(info.data.ToString());
                // The data object must contain "lots" and "fenlei"; if either is missing the
                // indexer yields null, ToString throws, and the outer catch logs it with the
                // collections still empty.
                CacheVarietyTypeModels = JsonHelper.JsonDe<List<VarietyModel>>(obj["lots"].ToString());
                types = JsonHelper.JsonDe<Dictionary<string, string>>(obj["fenlei"].ToString());
                #endregion

                // The descending key order matters only for groups with equal Index, because the
                // later OrderBy is stable.
                var lis = CacheVarietyTypeModels.GroupBy(s => s.Fenlei).OrderByDescending(s => s.Key).ToList();
                ObservableCollection<VarietyTypeModel> aList = new ObservableCollection<VarietyTypeModel>();
                foreach (var item in lis)
                {
                    if (item.Key == "pk10")
                    {
                        // Codes of the pk10 group are stored in Utils.listPK10 while the groups
                        // are built.
                        Utils.listPK10 = item.ToList().Select(a => a.Code).ToList();
                    }
                    VarietyTypeModel var = new VarietyTypeModel();
                    var.type = GetType(item.Key);//彩种 时时彩 pk10 ...
                    var.Fenlei = item.Key;//Fenlei key 
                    var.Index = GetIndex(item.Key);//index 排序
                    // types must hold every Fenlei found in lots; otherwise this lookup throws
                    // KeyNotFoundException and the whole load ends in the catch below.
                    var.TypeName = types[item.Key];//彩种名称
                    var.list = item.OrderBy(z => z.Sort).ToList();
                    aList.Add(var);
                }
                // Categories end up in the order their keys appear in types; keys listed as "ffc"
                // then "pk10" put the ffc group first.
                VarietyTypeModels = new ObservableCollection<VarietyTypeModel>(aList.OrderBy(s => s.Index));
                HostVarietyTypeModels = new ObservableCollection<VarietyModel>(CacheVarietyTypeModels.Where(z => z.Hot == "1"));
                CoreApp.VarietyModels = CacheVarietyTypeModels;

                // Both handlers are registered only after a successful load, so an exception
                // earlier in LoadData leaves them unregistered.
                Messenger.Messenger.Messengers.Register("UpdateCancel", () =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Returns the screen to its idle state: prompt and loading indicators
                        // hidden, Loading1Vs shown.
                        this.UpdateVs = Visibility.Collapsed;
                        this.Loading2Vs = Visibility.Collapsed;
                        this.LoadingVs = Visibility.Collapsed;
                        this.Loading1Vs = Visibility.Visible;
                        // Clears the download path that CheckUpdate wrote into Update.exe's
                        // configuration.
                        Configuration cf = ConfigurationManager.OpenExeConfiguration("Update.exe");
                        cf.AppSettings.Settings["Path"].Value = "";
                        cf.Save();
                    }));
                });
                Messenger.Messenger.Messengers.Register("UpdateStart", () =>
                {
                    // This catch covers only creating and starting the thread; an exception inside
                    // the dispatched action is not handled here.
                    try
                    {
                        new Thread(() =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Update.exe starts from the application's startup directory with
                                // the argument "VersionCode/VersionName", such as "12/1.2", using
                                // the values from the last CheckUpdate call; then this window
                                // closes and the process ends.
                                var s = System.Windows.Forms.Application.StartupPath;
                                Process pro = new Process();
                                pro.StartInfo.FileName = "Update.exe";
                                pro.StartInfo.WorkingDirectory = s;
                                pro.StartInfo.CreateNoWindow = true;
                                pro.StartInfo.Arguments = VersionCode + "/" + VersionName;
                                pro.Start();
                                selectMain.Close();
                                Environment.Exit(0);
                            }));
                        }) { IsBackground = true }.Start();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("UpdateStart：", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("LoadData：", ex);
            }
        }

        /// <summary>
        /// Returns the position of fenlei in the enumeration order of types, or 0 when absent,
        /// which sorts it with the first category.
        /// </summary>
        private int GetIndex(string fenlei)
        {
            for (int i = 0; i < types.Count; i++)
            {
                if (types.ElementAt(i).Key == fenlei) return i;
            }
            return 0;
        }

        /// <summary>
        /// Maps the known category keys to display names; any other key is returned unchanged.
        /// </summary>
        private string GetType(string fenlei)
        {
            switch (fenlei)
            {
                case "taltanor":
                    return "时时彩";
                case "pk10":
                    return "PK10";
                case "gpc":
                    return "公平彩";
                case "ffc":
                    return "分分彩";
                default:
                    return fenlei;
            }
        }
        #endregion

        #region SelectCommand
        /// <summary>
        /// SelectCommand未初始化
        /// </summary>
        public RelayCommand SelectCommand
        {
            get
            {
                return selectCommand
                    ?? (selectCommand = new RelayCommand(OnSelectCommand));
            }
            set
            {
                selectCommand = value;
            }
        }
        private RelayCommand selectCommand;

        /// <summary>
        /// SelectCommand执行命令
        /// </summary>
        private void OnSelectCommand(object obj)
        {
            // The parameter is the lottery Code; a null parameter does nothing.
            if (null == obj) return;
            var name = obj as string;
            ShowMainWin(name);
        }

        /// <summary>
        /// 加载对应玩法
        /// </summary>
        private void ShowMainWin(string name)
        {
            try
            {
                // Sets the loading indicators from a background thread; the update check below
                // runs synchronously on the caller's thread and makes a network request.
                new Thread(() =>
                {
                    this.LoadingVs = Visibility.Visible;
                    this.Loading1Vs = Visibility.Collapsed;
                    this.Loading2Vs = Visibility.Visible;
                    this.UpdateVs = Visibility.Collapsed;
                }) { IsBackground = true }.Start();
                if (CheckUpdate())
                {
                    // After a 500 ms pause the update prompt replaces the loading indicator;
                    // returning here means no lottery is opened on this call.
                    Thread th1 = new Thread(() =>
                    {
                        Thread.Sleep(500);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.UpdateVs = Visibility.Visible;
                            this.Loading2Vs = Visibility.Collapsed;
                        }));
                    });
                    th1.Start();
                    return;
                }

                // name must match exactly one cached Code: SingleOrDefault throws on duplicates,
                // and with no match vModel is null so the next line throws; both end in the catch
                // below, which only logs.
                var vModel = this.CacheVarietyTypeModels.SingleOrDefault(t => t.Code == name);
                // These globals are set before the application objects below are created and
                // loaded.
                Public.cName = vModel.Code;
                Public.cid = vModel.Cid;
                Public.fenlei = vModel.Fenlei;

                AppLinker.SetCurrentAppLinker(new ApplicationLinker());
                CoreApp.SetCurrentApplication(new LotteryApp());
                CoreApp.Current.LoadData();//加载当前配置

                CSWindow.ConfigRootFolder = CoreApp.Current.ConfigRootPath;
                // Looked up by ID equal to the selected Code; a Code without configured info ends
                // the process after a message.
                CoreApp.Current.CurrentLotteryInfo = CoreApp.Current.AllLotteryInfos.Find(c => c.ID == name);//当前彩种信息
                if (CoreApp.Current.CurrentLotteryInfo == null)
                {
                    CSMessageBox.Show("加载彩种未配置资源，请联系管理员！", "信息提示");
                    Environment.Exit(0);
                    return;
                }
                // After a further 500 ms the window work runs on the UI thread through the
                // Dispatcher.
                Thread th = new Thread(() =>
                {
                    Thread.Sleep(500);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // 登录窗口：登录成功时设置 CoreApp.Current.CurrentClient 并隐藏自己；未登录就关闭则退出程序
                        LoginWindow loginWindow = new LoginWindow();
                        loginWindow.Owner = selectMain;
                        loginWindow.ShowDialog();
                        if (CoreApp.Current.CurrentClient == null)
                        {
                            Environment.Exit(0);
                            return;
                        }
                        // The lottery window takes the selection window's position; the selection
                        // window is hidden rather than closed and is passed to the new window.
                        var win = new myMainWindows(selectMain, name);
                        win.Title = CoreApp.Current.CurrentLotteryInfo.Name;
                        win.Left = selectMain.Left;
                        win.Top = selectMain.Top;
                        win.Show();
                        selectMain.Hide();

                        // From here Application.Current.MainWindow is the lottery window, so
                        // dialogs that use it as Owner, such as the bonus settings dialog, attach
                        // to it.
                        Application.Current.MainWindow = win;
                        LoadingVs = Visibility.Collapsed;
                        Loading1Vs = Visibility.Visible;
                    }));
                });
                th.Start();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ShowMainWin：", ex);
            }

        }

        /// <summary>
        /// 检查系统更新
        /// </summary>
        /// <returns></returns>
        private bool CheckUpdate()
        {
            bool ispd = false;
            // Update.exe's configuration holds the installed VersionCode compared below and the
            // Path written when an update is found.
            Configuration cf = ConfigurationManager.OpenExeConfiguration("Update.exe");
            try
            {
                TyResultModel info = null;
                RequestModel param = RequestModel.GenerateRequest("");
                var url = string.Format("{0}/{1}", Public.apiUrl, "app/index/update" + param.parames);
                info = HttpResponse.DecodeResult(HttpResponse.JsonPostRequest(param.data, url));
                // A failed request counts as no update.
                if (info == null) return false;
                var obj = Newtonsoft.Json.Linq.JObject.Parse(info.data.ToString());//转字符串
                // Stored in the public properties so the UpdateStart handler can pass them to
                // Update.exe.
                VersionCode = obj["VersionCode"].ToString();//当前版本代码
                VersionName = obj["VersionName"].ToString();//当前版本名称
                var UpdateStatus = obj["UpdateStatus"].ToString();
                var downurl = obj["DownloadUrl"].ToString();//DOWN地址
                // An update is reported only when all three fields are non-empty, UpdateStatus is
                // "1" or "2" and the server code is higher; local 5 against server 6 gives true
                // and saves DownloadUrl as Path, while 6 against 6 gives false.
                if (!string.IsNullOrEmpty(VersionCode) && !String.IsNullOrEmpty(VersionName) && !string.IsNullOrEmpty(UpdateStatus))
                {
                    if (UpdateStatus == "1" || UpdateStatus == "2")
                    {
                        // Both codes must parse as integers; a non-numeric value throws, and the
                        // catch reports no update.
                        var Codes = Convert.ToInt32(cf.AppSettings.Settings["VersionCode"].Value);
                        var Codess = Convert.ToInt32(VersionCode);
                        if (Codes < Codess)
                        {
                            ispd = true;
                            cf.AppSettings.Settings["Path"].Value = downurl;
                            cf.Save();
                        }
                        else
                        {
                            Public.UpdateStatus = 0;
                            ispd = false;
                        }
                    }
                    else
                    {
                        Public.UpdateStatus = 0;
                        ispd = false;
                    }
                }
                else
                {
                    Public.UpdateStatus = 0;
                    ispd = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing reply field or configuration key, ends as no
                // update with Public.UpdateStatus set to 0.
                Public.UpdateStatus = 0;
                ispd = false;
                LogHelper.WriteLog("CheckUpdate：", ex);
            }
            return ispd;
        }
        #endregion
    }
}
