/*
 * Holds what a login form shows or remembers: the user name, password, session ID and code, two
 * option flags and a remark. It moves these values between memory and a single XML element. ToXml
 * writes each value as an attribute of a "LoginFormInfo" element, and LoadXml reads the same
 * attribute names back, so both methods must change together when a field is added or renamed.
 * Clone gives a separate copy, and ToString shows only the user name.
 */
using System;
using System.Xml.Linq;

namespace myDataTypeDefi
{
    /// <summary>
    /// 登录界面信息
    /// </summary>
    public class LoginFormInfo
    {
        /// <summary>
        /// 用户名
        /// </summary>
        private string _UserName;
        /// <summary>
        /// 密码
        /// </summary>
        private string _Password;
        /// <summary>
        /// 存储的登陆ID
        /// </summary>
        private string _SessionID;
        /// <summary>
        /// 存储的登陆验证码
        /// </summary>
        private string _SessionCode;
        /// <summary>
        /// 是否记住密码
        /// </summary>
        private bool _RemeberPassword;
        /// <summary>
        /// 是否自动登录
        /// </summary>
        private bool _AutoLogin;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        /// <summary>
        /// 存储的登陆ID
        /// </summary>
        public string SessionID
        {
            get { return _SessionID; }
            set { _SessionID = value; }
        }
        /// <summary>
        /// 存储的登陆验证码
        /// </summary>
        public string SessionCode
        {
            get { return _SessionCode; }
            set { _SessionCode = value; }
        }
        /// <summary>
        /// 是否记住密码
        /// </summary>
        public bool RemeberPassword
        {
            get { return _RemeberPassword; }
            set { _RemeberPassword = value; }
        }
        /// <summary>
        /// 是否自动登录
        /// </summary>
        public bool AutoLogin
        {
            get { return _AutoLogin; }
            set { _AutoLogin = value; }
        }
                /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 转换为Xml结构
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            // XAttribute rejects a null value with ArgumentNullException, so UserName, Password,
            // SessionID, SessionCode and Remark must all be set, at least to empty strings, before
            // this is called. The bool attributes are written as the text "true" or "false".
            return new XElement("LoginFormInfo",
                new XAttribute("UserName", this.UserName),
                new XAttribute("Password", this.Password),
                new XAttribute("SessionID", this.SessionID),
                new XAttribute("SessionCode", this.SessionCode),
                new XAttribute("RemeberPassword", Convert.ToBoolean(this.RemeberPassword ? 1 : 0)),
                new XAttribute("AutoLogin", Convert.ToBoolean(this.AutoLogin ? 1 : 0)),
                new XAttribute("Remark", this.Remark));
        }

        /// <summary>
        /// 从Xml结构加载
        /// </summary>
        /// <param name="xml"></param>
        public void LoadXml(XElement xml)
        {
            // Each attribute must be present: Attribute returns null for a missing name, and
            // reading Value on it throws. An XML element written by ToXml always has all seven
            // attributes.
            this.UserName = xml.Attribute("UserName").Value;
            this.Password = xml.Attribute("Password").Value;
            this.SessionID = xml.Attribute("SessionID").Value;
            this.SessionCode = xml.Attribute("SessionCode").Value;
            // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
            // FormatException on other text, such as "1". It therefore reads back what ToXml
            // writes.
            this.RemeberPassword = Convert.ToBoolean(xml.Attribute("RemeberPassword").Value);
            this.AutoLogin = Convert.ToBoolean(xml.Attribute("AutoLogin").Value);
            this.Remark = xml.Attribute("Remark").Value;
        }

        /// <summary>
        /// 深拷贝一份，内部数据不变
        /// </summary>
        /// <returns></returns>
        public LoginFormInfo Clone()
        {
            // Strings are immutable and the flags are value types, so copying each field gives a
            // copy that later changes to either object do not affect.
            return new LoginFormInfo()
            {
                UserName = this.UserName,
                Password = this.Password,
                SessionID = this.SessionID,
                SessionCode = this.SessionCode,
                RemeberPassword = this.RemeberPassword,
                AutoLogin = this.AutoLogin,
                Remark = this.Remark,
            };
        }

        /// <summary>
        /// 显示数据内容
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns null when no user name has been set.
            return this.UserName;
        }
    }
}
