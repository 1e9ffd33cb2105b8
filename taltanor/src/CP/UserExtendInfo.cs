/*
 * Extends UserInfo with the latest login time, IP and app server and with a service expiration;
 * the nullable times are null when unset.
 */
using System;

namespace taltanor.CP
{
    /// <summary>
    /// 带登陆时间信息的用户信息类
    /// </summary>
    public class UserExtendInfo : UserInfo
    {
        /// <summary>
        /// 用户最近登录时间
        /// </summary>
        public DateTime? LatestLoginTime { get; set; }
        public string LatestLoginIP { get; set; }
        public string LatestLoginAppServer { get; set; }

        public DateTime? ServiceExpiration
        {
            get;
            set;
        }
    }
}
