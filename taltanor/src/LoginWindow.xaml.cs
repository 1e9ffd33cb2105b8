/*
 * Runs the login window: it fills the form from saved per-user XML history files, and it signs the
 * user in against a remote service in three chained asynchronous steps. StartLogin fetches an
 * index document that supplies the service IP and URL. PreLogin sends the user name with a
 * signature built from the password hash. Its handler stores the service state and a session code,
 * then calls Login, whose handler builds the user info, saves the history file, hides the window
 * and passes the client to CoreApp.Current.Login. Shared fields carry the hash, the edited form
 * record, the retry counter and the client between these callbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;
using System.Net;
using System.Xml.Linq;
using System.Text;
using System.Windows.Media.Animation;
using taltanor.CP.app;
using taltanor.Security;
using taltanor.myThemes;
using global::myThemes.DataModel;
using MessageBox = taltanor.myThemes.CSMessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using taltanor.CP.core;
using myDataTypeDefi;
using taltanor.CP;

namespace taltanor
{
    public partial class LoginWindow : CSWindow
    {
        /// <summary>
        /// Folder name for the history files. It is joined to ConfigRootPath by plain
        /// concatenation, so the path relies on ConfigRootPath already ending in a separator.
        /// </summary>
        private const string LOGIN_HISTORY_FOLDERNAME = "LoginForms";
        public const string APP_MODEL = "AppModel";

        public LoginWindow()
        {
            InitializeComponent();

            // Link targets come from CoreApp.Current, and new Uri throws here if any of these
            // settings is not a valid absolute URI.
            this.HyperlinkButton_MoreLottery.Content = CoreApp.Current.SoftListName;
            this.HyperlinkButton_MoreLottery.NavigateUri = new Uri(CoreApp.Current.SoftListUrl);
            this.HyperlinkButton_Reg2.NavigateUri = new Uri(CoreApp.Current.RegisterUrl);
            this.HyperlinkButton_ResetPwd.NavigateUri = new Uri(CoreApp.Current.ResetPwdUrl);
            this.HyperlinkButton_Buy.NavigateUri = new Uri(CoreApp.Current.BuyUrl);
            this.HyperlinkButton_Reg.NavigateUri = new Uri(CoreApp.Current.RegisterUrl);
            this.QQReferLink.NavigateUri = new Uri(CoreApp.Current.ContactUrl);

            if (!CoreApp.Current.AllowTry)
            {
                this.HyperlinkButton_Reg2.Content = "购买软件";
            }

            // With HideContactInfo set, the window is shrunk and every outside link is turned into
            // a contact message before any data is loaded.
            if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.ExtendProperties.HideContactInfo)
            {
                HideContactInfo();
            }

            // Failures while binding the lottery list or reading history are swallowed. The form
            // then opens empty and the Loaded handler is never attached, so neither the start
            // sound nor auto-login runs.
            try
            {
                LotteryInfoField.ItemsSource = CoreApp.Current.AllLotteryInfos;
                LotteryInfoField.SelectedItem = CoreApp.Current.CurrentLotteryInfo;
                // The handler is attached after SelectedItem is set, so the first assignment does
                // not write back to CurrentLotteryInfo.
                LotteryInfoField.SelectionChanged += new SelectionChangedEventHandler(LotteryInfoField_SelectionChanged);

                LoadLoginHistoryInfo();

                // History is sorted newest first, so index 0 is the account that logged in most
                // recently.
                NameField.ItemsSource = _formInfoList;

                if (_formInfoList.Count > 0)
                {
                    NameField.SelectedIndex = 0;
                    // A clone is edited, so the list entry itself stays unchanged until
                    // SaveLoginInfo writes the file.
                    _currentFormInfo = GetSelectedLoginFormInfo().Clone();
                    RemeberPwdField.IsChecked = _currentFormInfo.RemeberPassword;
                    AutoLoginField.IsChecked = _currentFormInfo.AutoLogin;

                    // A remembered password is stored as its SHA-256 hash. The box shows only the
                    // _pwdPlace placeholder, while the hash goes into _sha256Pwd, which PreLogin
                    // then uses in place of hashing the box text.
                    if (_currentFormInfo.RemeberPassword)
                    {
                        _sha256Pwd = (_currentFormInfo.Password == null) ? "" : _currentFormInfo.Password;
                        PasswordField.Text = (_currentFormInfo.Password == null) ? "" : _pwdPlace;
                    }
                    else
                    {
                        _sha256Pwd = "";
                        PasswordField.Text = "";
                    }
                }

                this.Loaded += new RoutedEventHandler(LoginPage_Loaded);
            }
            catch
            {
            }

            // TextChanged is attached last on purpose: putting the placeholder into the box above
            // must not fire PasswordField_TextChanged, which would wipe the loaded hash.
            this.NameField.SelectionChanged += new SelectionChangedEventHandler(NameField_SelectionChanged);
            this.PasswordField.TextChanged += new EventHandler(PasswordField_TextChanged);
        }

        /// <summary>
        /// Switches the window to the reduced layout. The three links lose their NavigateUri, so a
        /// click no longer opens a page and only raises Contact_Click, which shows the contact
        /// number in a message box.
        /// </summary>
        private void HideContactInfo()
        {
            this.Width = 400;
            this.Height = 280;

            this.Button_Tools.Icon = "/taltanor;Component/Images/Tool.png";
            this.Button_Tools.Header = "设置";
            this.Button_Tools.ToolTip = "设置";

            this.GridForm.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.ButtonLogin.Content = "登陆软件";

            this.HyperlinkButton_MoreLottery.Visibility = System.Windows.Visibility.Collapsed;
            this.HyperlinkButton_Reg2.Visibility = System.Windows.Visibility.Collapsed;
            this.HyperlinkButton_ResetPwd.Visibility = System.Windows.Visibility.Collapsed;
            this.HyperlinkButton_Contact.Visibility = System.Windows.Visibility.Visible;

            this.HyperlinkButton_Contact.Click += Contact_Click;

            this.NaviPanel.Visibility = System.Windows.Visibility.Collapsed;

            this.HyperlinkButton_Reg2.NavigateUri = null;
            this.HyperlinkButton_MoreLottery.NavigateUri = null;
            this.HyperlinkButton_ResetPwd.NavigateUri = null;

            this.HyperlinkButton_Reg2.Click += Contact_Click;
            this.HyperlinkButton_MoreLottery.Click += Contact_Click;
            this.HyperlinkButton_ResetPwd.Click += Contact_Click;
        }

        void Contact_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("请联系QQ：" + CoreApp.Current.ContactQQ, "信息提示");
        }

        /// <summary>
        /// BeginInvoke defers the work until after loading finishes, so focus and a possible
        /// auto-login happen once the window is on screen.
        /// </summary>
        private void LoginPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.ExtendProperties.HideContactInfo)
                {
                    CoreApp.Current.PlayStartSound();
                }

                this.NameField.Focus();

                // 自动登录：记住了密码的帐号在窗口载入后直接登录
                if (AutoLoginField.IsChecked == true && !String.IsNullOrWhiteSpace(_sha256Pwd))
                {
                    StartLogin();
                }
            }));
        }

        private void LotteryInfoField_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CoreApp.Current.CurrentLotteryInfo = LotteryInfoField.SelectedItem as LotteryInfo;
        }

        /// <summary>
        /// Checking auto-login forces remember-password on, because auto-login can only work from a
        /// saved hash.
        /// </summary>
        private void AutoLoginField_Checked(object sender, RoutedEventArgs e)
        {
            RemeberPwdField.IsChecked = true;
        }

        private void NameField_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The handler is detached while the box is filled, for the same reason as in the
            // constructor: filling it must not clear the hash just loaded.
            PasswordField.TextChanged -= new EventHandler(PasswordField_TextChanged);
            if (NameField.SelectedItem != null)
            {
                _currentFormInfo = GetSelectedLoginFormInfo().Clone();
                if (_currentFormInfo.RemeberPassword)
                {
                    _sha256Pwd = (_currentFormInfo.Password == null) ? "" : _currentFormInfo.Password;
                    PasswordField.Text = (_currentFormInfo.Password == null) ? "" : _pwdPlace;
                }
                else
                {
                    _sha256Pwd = "";
                    PasswordField.Text = "";
                }
            }
            else
            {
                _currentFormInfo = new LoginFormInfo();
                _currentFormInfo.UserName = NameField.Text;
                _sha256Pwd = "";
                PasswordField.Text = "";
            }
            RemeberPwdField.IsChecked = _currentFormInfo.RemeberPassword;
            AutoLoginField.IsChecked = _currentFormInfo.AutoLogin;
            PasswordField.TextChanged += new EventHandler(PasswordField_TextChanged);
        }

        private void ButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            // The IsEnabled check stops a second login from starting while ChangedBusyState(true)
            // has the button disabled.
            if (ButtonLogin.IsEnabled == true)
            {
                StartLogin();
            }
        }

        private void NameField_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                PasswordField.Focus();
            }
        }

        private void PasswordField_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && ButtonLogin.IsEnabled == true)
            {
                StartLogin();
            }
        }

        /// <summary>
        /// Overload for the WinForms key event, used when the password control raises Forms key
        /// arguments. It behaves the same as the WPF overload above.
        /// </summary>
        private void PasswordField_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && ButtonLogin.IsEnabled == true)
            {
                StartLogin();
            }
        }

        /// <summary>
        /// Any edit to the password clears the cached hash, so PreLogin hashes the newly typed text
        /// instead of reusing a remembered hash.
        /// </summary>
        private void PasswordField_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            _sha256Pwd = "";
        }

        private void PasswordField_TextChanged(object sender, EventArgs e)
        {
            _sha256Pwd = "";
        }

        /// <summary>
        /// Shared click handler for the tools menu. It acts only when the click came from the reset
        /// item, and after a Yes confirmation it recursively deletes the whole configuration root,
        /// saved login history included.
        /// </summary>
        private void Button_Tools_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e.OriginalSource == this.Button_ResetSetting)
            {
                if (MessageBox.Show("重置软件配置将会清空所有用户的配置和数据，确定执行吗？", "操作提示", this, CSMesType.Question, CSMesButtons.YesNo) != CSMesResult.Yes)
                {
                    return;
                }
                if (Directory.Exists(CoreApp.Current.ConfigRootPath))
                {
                    Directory.Delete(CoreApp.Current.ConfigRootPath, true);
                }
                MessageBox.Show("软件配置重置成功。");
            }
        }

        /// <summary>
        /// Validates the form, then asks the index service for the current service address pair
        /// before PreLogin runs. _tryTimes is reset to 0 so that PreLogin first tries ServiceIP.
        /// </summary>
        private void StartLogin()
        {
            if (String.IsNullOrWhiteSpace(NameField.Text))
            {
                MessageBox.Show("请输入您的通行证", "信息提示", this, CSMesType.Warning);
                NameField.Focus();
            }
            else if (String.IsNullOrWhiteSpace(this.PasswordField.Text))
            {
                MessageBox.Show("请输入您的登录密码", "信息提示", this, CSMesType.Warning);
                PasswordField.Focus();
            }
            else
            {
                _tryTimes = 0;
                _lotteryClient = new LotteryClient(Convert.ToInt32(CoreApp.Current.AppTimerTickInterval));

                WebClient client = new WebClient();
                client.Encoding = CoreApp.Current.ServiceEncoding;
                // The completion handler posts its work to the dispatcher before touching controls
                // or CoreApp state.
                client.DownloadStringCompleted += delegate(object s, DownloadStringCompletedEventArgs e)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (e.Error == null)
                        {
                            string ip, url;
                            try
                            {
                                // A reply without an IP or Url element throws here, and the
                                // handler reports it as a network error and stops.
                                XElement root = XElement.Parse(e.Result);
                                ip = root.Element("IP").Value;
                                url = root.Element("Url").Value;
                            }
                            catch (Exception exc)
                            {
                                ChangedBusyState(false);
                                MessageBox.Show(exc.Message, "网络错误", Window.GetWindow(this), CSMesType.Warning);
                                return;
                            }

                            // Keeps the stored order of the pair when the server's pair matches
                            // it. Example: stored ServiceIP=B and reply IP=A, Url=B; the second
                            // branch keeps B as ServiceIP and sets ServiceUrl=A, so an address
                            // that won a retry stays first. Only a pair that matches neither
                            // stored value replaces both fields.
                            if (CoreApp.Current.ServiceIP == ip)
                            {
                                CoreApp.Current.ServiceUrl = url;
                            }
                            else if (CoreApp.Current.ServiceIP == url)
                            {
                                CoreApp.Current.ServiceUrl = ip;
                            }
                            else
                            {
                                CoreApp.Current.ServiceIP = ip;
                                CoreApp.Current.ServiceUrl = url;
                            }

                            PreLogin();

                        }
                        else
                        {
                            ChangedBusyState(false);
                            if (!String.IsNullOrWhiteSpace(CoreApp.Current.ServiceIP))
                            {
                                PreLogin();
                            }
                            else
                            {
                                MessageBox.Show(e.Error.Message, "网络错误", Window.GetWindow(this), CSMesType.Warning);
                            }
                        }
                    }));
                };

                // The busy state is set before the request starts, so the button is already
                // disabled when the completion handler runs.
                ChangedBusyState( true);
                new Action(delegate()
                {
                    client.DownloadStringAsync(new Uri(CoreApp.Current.IndexServiceUrl + "&Service=" + CoreApp.Current.ServiceID + "&Type=xml", UriKind.Absolute));
                }).Invoke();
            }
        }

        /// <summary>
        /// First server step. It copies the form choices into _currentFormInfo, makes sure
        /// _sha256Pwd holds a hash, and sends the user name with SafeSign = SHA256(ServiceID +
        /// UserName + hash). The plain password is never sent. Attempt 0 goes to ServiceIP, and a
        /// retry (_tryTimes 1) goes to ServiceUrl.
        /// </summary>
        private void PreLogin()
        {
            if (String.IsNullOrWhiteSpace(NameField.Text))
            {
                ChangedBusyState(false);
                MessageBox.Show("请输入您的通行证", "信息提示", this, CSMesType.Warning);
                NameField.Focus();
            }
            else if (String.IsNullOrWhiteSpace(this.PasswordField.Text))
            {
                ChangedBusyState(false);
                MessageBox.Show("请输入您的登录密码", "信息提示", this, CSMesType.Warning);
                PasswordField.Focus();
            }
            else
            {
                _currentFormInfo.UserName = NameField.Text.Trim();
                _currentFormInfo.RemeberPassword = RemeberPwdField.IsChecked.Value;
                _currentFormInfo.AutoLogin = AutoLoginField.IsChecked.Value;

                // An empty hash means the user typed the password, so it is hashed now. A
                // remembered hash is used as it is.
                if (String.IsNullOrWhiteSpace(_sha256Pwd))
                {
                    _sha256Pwd = Cryptography.EncryptSHA256(this.PasswordField.Text);
                }

                WebClient client = new WebClient();
                client.Encoding = CoreApp.Current.ServiceEncoding;
                client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_PreLoginCompleted);
                // ActualServiceUrl records which address this attempt used, and Login sends its
                // request to the same address.
                CoreApp.Current.ActualServiceUrl = _tryTimes > 0 ? CoreApp.Current.ServiceUrl : CoreApp.Current.ServiceIP;
                client.DownloadStringAsync(new Uri(CoreApp.Current.ActualServiceUrl + "?Action=PreLogin6" + "&Service=" + CoreApp.Current.ServiceID + "&UserName=" + _currentFormInfo.UserName + "&Ver=" + CoreApp.Current.AppVersion.ToString() + (String.IsNullOrWhiteSpace(CoreApp.Current.Remarks) ? "" : "&Remarks=" + Uri.EscapeDataString(CoreApp.Current.Remarks)) + "&SafeSign=" + Cryptography.EncryptSHA256(CoreApp.Current.ServiceID + _currentFormInfo.UserName + _sha256Pwd), UriKind.Absolute));
            }
        }

        /// <summary>
        /// Handles the PreLogin reply. A transport error, or any exception while parsing or acting
        /// on the reply, triggers exactly one retry through ServiceUrl when one is set. A second
        /// failure is shown to the user.
        /// </summary>
        private void client_PreLoginCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            (sender as WebClient).DownloadStringCompleted -= new DownloadStringCompletedEventHandler(client_PreLoginCompleted);

            if (e.Error == null)
            {
                try
                {
                    // After a success the address that answered becomes ServiceIP. Example: IP=A
                    // fails, the retry on Url=B succeeds, and the pair becomes ServiceIP=B,
                    // ServiceUrl=A, so B is tried first next time. On attempt 0 the pair is left
                    // unchanged.
                    string ip = CoreApp.Current.ServiceIP;
                    string url = CoreApp.Current.ServiceUrl;
                    CoreApp.Current.ServiceIP = _tryTimes == 0 ? ip : url;
                    CoreApp.Current.ServiceUrl = _tryTimes == 0 ? url : ip;


                    XElement root = XElement.Parse(e.Result);
                    // A Result of -2 also clears the password box and refocuses it. Any other
                    // value except 1 only shows the server's Remark.
                    if (root.Attribute("Result").Value == "-2")
                    {
                        ChangedBusyState(false);
                        MessageBox.Show(root.Attribute("Remark").Value, "登录失败");
                        PasswordField.Text = "";
                        PasswordField.Focus();
                    }
                    else if (root.Attribute("Result").Value != "1")
                    {
                        ChangedBusyState(false);
                        MessageBox.Show(root.Attribute("Remark").Value, "错误提示");
                    }
                    else
                    {
                        //更新服务器的状态
                        _lotteryClient.ServiceState = Convert.ToInt32(root.Attribute("ServiceState").Value);
                        XAttribute tempAttrib = root.Attribute("ServiceParent");
                        if (tempAttrib != null)
                        {
                            _lotteryClient.ServiceParent = tempAttrib.Value;
                        }

                        tempAttrib = root.Attribute("ServicePermission");
                        // The list is cleared before refilling, so a retry does not add entries
                        // twice. The attribute is split on commas with empty parts dropped: "a,,b"
                        // gives two entries.
                        _lotteryClient.ServiceDisablePermissions.Clear();
                        if (tempAttrib != null)
                        {
                            string perSet = tempAttrib.Value;
                            _lotteryClient.ServiceDisablePermissions.AddRange(perSet.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        }

                        // When trial use is not allowed, a negative ServiceState blocks login
                        // before a session is created.
                        if (!CoreApp.Current.AllowTry && _lotteryClient.ServiceState < 0)
                        {
                            ChangedBusyState(false);
                            MessageBox.Show("您还没有购买软件，无法登录！", "错误提示");
                        }
                        else
                        {
                            _currentFormInfo.SessionID = root.Element("Data").Attribute("SessionID").Value;
                            // The session code kept locally is SHA256(server SessionCode +
                            // password hash). Login signs with it, so only a client holding the
                            // correct hash produces the expected signature.
                            _currentFormInfo.SessionCode = Cryptography.EncryptSHA256(root.Element("Data").Attribute("SessionCode").Value + _sha256Pwd);

                            Login();
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (_tryTimes == 0 && !String.IsNullOrWhiteSpace(CoreApp.Current.ServiceUrl))
                    {
                        _tryTimes = 1;
                        PreLogin();
                    }
                    else
                    {
                        ChangedBusyState(false);
                        MessageBox.Show(exc.Message, "网络错误");
                    }
                }
            }
            else
            {
                if (_tryTimes == 0 && !String.IsNullOrWhiteSpace(CoreApp.Current.ServiceUrl))
                {
                    _tryTimes = 1;
                    PreLogin();
                }
                else
                {
                    ChangedBusyState(false);
                    MessageBox.Show(e.Error.Message, "网络错误");
                }
            }
        }

        /// <summary>
        /// Second server step, sent to the same address PreLogin used. It carries SafeSign =
        /// SHA256(ServiceID + SessionID + SessionCode) instead of any password data.
        /// </summary>
        private void Login()
        {
            WebClient client = new WebClient();
            client.Encoding = CoreApp.Current.ServiceEncoding;
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_LoginCompleted);
            client.DownloadStringAsync(new Uri(CoreApp.Current.ActualServiceUrl + "?Action=Login" + "&Service=" + CoreApp.Current.ServiceID + "&SessionID=" + _currentFormInfo.SessionID + "&SafeSign=" + Cryptography.EncryptSHA256(CoreApp.Current.ServiceID + _currentFormInfo.SessionID + _currentFormInfo.SessionCode), UriKind.Absolute));
        }

        private void client_LoginCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // The busy state is cleared first, so every exit path below re-enables the button.
            ChangedBusyState(false);
            (sender as WebClient).DownloadStringCompleted -= new DownloadStringCompletedEventHandler(client_LoginCompleted);

            // On failure SessionID is set to null so that a stale session is not carried into the
            // next attempt.
            if (e.Error != null)
            {
                _currentFormInfo.SessionID = null;
                MessageBox.Show(e.Error.Message, "网络错误");
                return;
            }

            try
            {
                XElement root = XElement.Parse(e.Result);

                if (root.Attribute("Result").Value != "1")
                {
                    _currentFormInfo.SessionID = null;
                    MessageBox.Show(root.Attribute("Remark").Value, "错误提示");
                }
                else
                {
                    // Each attribute read here must be present, or the resulting exception lands
                    // in the catch below. Only the two dates are optional, and only as empty
                    // strings.
                    XElement userInfo = root.Element("Data").Element("UserInfo");
                    UserExtendInfo eInfo = new UserExtendInfo();
                    eInfo.UserName = userInfo.Attribute("UserName").Value;
                    eInfo.RegisterTime = Convert.ToDateTime(userInfo.Attribute("RegisterTime").Value);
                    eInfo.QQ = userInfo.Attribute("QQ").Value;
                    eInfo.Tel = userInfo.Attribute("Tel").Value;
                    eInfo.Email = userInfo.Attribute("Email").Value;
                    eInfo.LatestLoginAppServer = userInfo.Attribute("AppServer").Value;
                    eInfo.LatestLoginIP = userInfo.Attribute("LatestLoginIP").Value;
                    if (!String.IsNullOrWhiteSpace(userInfo.Attribute("LatestLoginTime").Value))
                    {
                        eInfo.LatestLoginTime = Convert.ToDateTime(userInfo.Attribute("LatestLoginTime").Value);
                    }
                    if (!String.IsNullOrWhiteSpace(userInfo.Attribute("ServiceExpiration").Value))
                    {
                        eInfo.ServiceExpiration = Convert.ToDateTime(userInfo.Attribute("ServiceExpiration").Value);
                    }
                    _lotteryClient.UserInfo = eInfo;

                    XElement termInfo = root.Element("Data").Element("TermInfo");
                    _lotteryClient.TermInfo = termInfo;

                    // TermSubUserCount is optional and keeps the client's existing value when it
                    // is absent.
                    XElement termSubUserCount = root.Element("Data").Element("TermSubUserCount");
                    if (termSubUserCount != null)
                    {
                        _lotteryClient.TermSubUserCount = Convert.ToInt32(termSubUserCount.Value);
                    }

                    _lotteryClient.SessionID = _currentFormInfo.SessionID;
                    _lotteryClient.SessionCode = _currentFormInfo.SessionCode;

                    if (root.Attribute("ShareUrl") != null)
                    {
                        _lotteryClient.SetShareUrlBase(root.Attribute("ShareUrl").Value);
                    }

                    // History is written before the window hides, so it records this login's time
                    // and, if chosen, the password hash.
                    SaveLoginInfo();

                    this.Hide();

                    // Contact details come from the server's Info element unless contact info is
                    // hidden or the element is missing. In those cases ContactQQ is read from the
                    // app configuration and its link is built locally.
                    XElement rootInfo = root.Element("Info");
                    if (rootInfo != null && !CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.ExtendProperties.HideContactInfo)
                    {
                        CoreApp.Current.ContactQQ = rootInfo.Attribute("QQ").Value;
                        CoreApp.Current.ContactQQUrl = rootInfo.Attribute("QQUrl").Value;
                        if (rootInfo.Attribute("NewsUrl") != null)
                        {
                            CoreApp.Current.NewsUrl = rootInfo.Attribute("NewsUrl").Value;
                            CoreApp.Current.NewsHeight = Convert.ToDouble(rootInfo.Attribute("NewsHeight").Value);
                            CoreApp.Current.NewsWidth = Convert.ToDouble(rootInfo.Attribute("NewsWidth").Value);
                        }
                    }
                    else
                    {
                        CoreApp.Current.ContactQQ = CoreApp.Current.AppConfig.Element("ContactQQ").Value;
                        CoreApp.Current.ContactQQUrl = "http://wpa.qq.com/msgrd?v=3&uin=" + CoreApp.Current.ContactQQ + "&site=qq&menu=yes";
                    }

                    // Server messages are shown only for non-negative service state with contact
                    // info visible. They are sorted newest first and a dialog opens if no MesTime
                    // setting exists yet or the newest message is later than it. Example: stored
                    // 10:00, newest 11:00, dialog shown.
                    if (_lotteryClient.ServiceState >= 0 && !CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.ExtendProperties.HideContactInfo)
                    {
                        List<MesData> mesDatas = new List<MesData>();
                        foreach (XElement node in root.Element("Mes").Elements("Item"))
                        {
                            MesData mesData = new MesData();
                            mesData.Load(node);
                            mesDatas.Add(mesData);
                        }
                        if (mesDatas.Count > 0)
                        {
                            mesDatas = mesDatas.OrderByDescending(x => x.MesTime).ToList();
                            string strTimeMax = CoreApp.Current.AppSettings.GetAttributeValue<String>("MesTime", null, "MesWindow");
                            if (!String.IsNullOrWhiteSpace(strTimeMax))
                            {
                                DateTime timeMax = Convert.ToDateTime(strTimeMax);
                                if (mesDatas[0].MesTime > timeMax)
                                {
                                    MesWindow mesWin = new MesWindow();
                                    mesWin.Owner = this;
                                    mesWin.LoadMesData(mesDatas);
                                    mesWin.ShowDialog();
                                }
                            }
                            else
                            {
                                MesWindow mesWin = new MesWindow();
                                mesWin.Owner = this;
                                mesWin.LoadMesData(mesDatas);
                                mesWin.ShowDialog();
                            }
                        }
                    }

                    // Handing the populated client to CoreApp finishes the login, after any
                    // message dialog has closed.
                    CoreApp.Current.Login(_lotteryClient);
                }
            }
            catch (Exception exc)
            {
                // Any parse failure is shown and the raw server reply is logged to note.log under
                // the configuration root. The window stays hidden in this case only if the failure
                // came after Hide.
                MessageBox.Show(exc.Message, "登陆异常错误", this, CSMesType.Warning);
                myDataTypeDefi.DevTools.WriteNote("正式登录返回的数据错误：" + e.Result, "note.log", CoreApp.Current.ConfigRootPath);
            }
        }

        /// <summary>
        /// Each list item wraps its LoginFormInfo in Header. This throws if nothing is selected, so
        /// callers check SelectedItem or a non-empty list first.
        /// </summary>
        private LoginFormInfo GetSelectedLoginFormInfo()
        {
            var item = (NameField.SelectedItem as IListItemModel).Header;
            return item as LoginFormInfo;
        }

        /// <summary>
        /// Rebuilds the history list from every *.xml file in the history folder, creating the
        /// folder if needed. A file that fails to load is deleted and noted in the debug log. Each
        /// item gets a delete command bound to DeleteUserLoginInfo.
        /// </summary>
        private void LoadLoginHistoryInfo()
        {
            _formInfoList = new ObservableCollection<IListItemModel>();
            //加载登陆窗体
            string loginHistoryFolderPath = CoreApp.Current.ConfigRootPath + LOGIN_HISTORY_FOLDERNAME;
            if (!Directory.Exists(loginHistoryFolderPath))
            {
                Directory.CreateDirectory(loginHistoryFolderPath);
            }
            foreach (string filePath in Directory.GetFiles(loginHistoryFolderPath, "*.xml"))
            {
                try
                {
                    using (FileStream input = File.Open(filePath, FileMode.Open))
                    {
                        XElement file = XElement.Load(input);
                        LoginFormInfo info = new LoginFormInfo();
                        info.LoadXml(file);

                        ListItemModel item = new ListItemModel()
                        {
                            Header = info,
                            Command = new ActionCommand(DeleteUserLoginInfo),
                            CanExecuteCommand = true,
                        };

                        _formInfoList.Add(item);
                    }
                }
                catch (Exception e)
                {
                    File.Delete(filePath);
                    DebugHelper.AppendDebugInfo("载入用户历史登录信息失败：" + e.Message);
                }
            }
            // Only records with a non-blank Remark are kept, ordered by Remark parsed as a date,
            // newest first. SaveLoginInfo writes the login time into Remark. Entries dropped here
            // are left on disk.
            _formInfoList = new ObservableCollection<IListItemModel>(_formInfoList.Where(x => !string.IsNullOrWhiteSpace((x.Header as LoginFormInfo).Remark)).OrderByDescending(x => Convert.ToDateTime((x.Header as LoginFormInfo).Remark)));
        }

        /// <summary>
        /// Command target for the per-item delete. The file is deleted only if the item was
        /// actually in the list, and its name comes from the header's ToString().
        /// </summary>
        private void DeleteUserLoginInfo(object p)
        {
            IListItemModel item = p as IListItemModel;
            if (item == null)
            {
                return;
            }
            if (_formInfoList.Remove(item))
            {
                DeleteLoginInfo(item.Header.ToString());
            }
        }

        /// <summary>
        /// Writes one file per trimmed user name, overwriting any earlier file for that user. The
        /// password field holds the hash only when remembering is on, and Remark holds the current
        /// time formatted with zh-cn culture.
        /// </summary>
        private bool SaveLoginInfo()
        {
            _currentFormInfo.Password = _currentFormInfo.RemeberPassword == true ? _sha256Pwd : "";
            _currentFormInfo.Remark = DateTime.Now.ToString(new CultureInfo("zh-cn"));
            string filePath = CoreApp.Current.ConfigRootPath + LOGIN_HISTORY_FOLDERNAME + "\\" + _currentFormInfo.UserName.Trim() + ".xml";
            FileSystem.SaveSafeFileForString(_currentFormInfo.ToXml().ToString(), filePath);
            return true;
        }
        
        private void DeleteLoginInfo(string userName)
        {
            File.Delete(CoreApp.Current.ConfigRootPath + LOGIN_HISTORY_FOLDERNAME + "\\" + userName + ".xml");
        }


        /// <summary>
        /// Switches the form between busy and idle. Passing true to Storyboard.Begin makes the
        /// animation controllable, which Stop in the idle branch requires to halt it.
        /// </summary>
        private void ChangedBusyState(bool busy, string remark = "登录中...")
        {
            ProgressIndicatorMain.IsIndicating = busy;
            if (busy)
            {
                ButtonLogin.Content = remark;
                ButtonLogin.IsEnabled = false;

                //开始转圈圈
                (this.Resources["Storyboard_Login"] as Storyboard).Begin(this, true);
            }
            else
            {
                ButtonLogin.Content = "登 录";
                ButtonLogin.IsEnabled = true;
                //停止转圈圈
                (this.Resources["Storyboard_Login"] as Storyboard).Stop(this);
            }
        }


        /// <summary>
        /// Working copy of the selected or typed account, filled by PreLogin and saved by
        /// SaveLoginInfo.
        /// </summary>
        private LoginFormInfo _currentFormInfo = new LoginFormInfo();
        private ObservableCollection<IListItemModel> _formInfoList;
        /// <summary>
        /// Text shown in the password box in place of a remembered password. It is never hashed,
        /// because the stored hash in _sha256Pwd is used instead.
        /// </summary>
        private const string _pwdPlace = "11111111";
        /// <summary>
        /// SHA-256 of the password. It is empty whenever the box was edited, which tells PreLogin
        /// to hash the box text.
        /// </summary>
        private String _sha256Pwd = "";
        private LotteryClient _lotteryClient;
        /// <summary>
        /// 0 for the first PreLogin attempt, which uses ServiceIP; 1 after the single retry through
        /// ServiceUrl.
        /// </summary>
        private int _tryTimes = 0;
    }
}
