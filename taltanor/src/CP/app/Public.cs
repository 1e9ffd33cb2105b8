/*
 * Holds process-wide settings and shared objects as public static fields that any code can read or
 * overwrite, with no locking. The initial values act as defaults until something assigns them.
 */
using System.Collections.Generic;
using taltanor.DataEngine;

namespace taltanor.CP.app
{
    public static class Public
    {
        public static int online = 0;
        public static LotteryPlayType _currentPlayType;
        public static PlanNumber mypm;
        public static DataPlanPage dataplan;
        public static DataViewWindow mydvw;
        /// <summary>
        /// Starts empty and collects myGX records.
        /// </summary>
        public static List<myGX> mygx = new List<myGX>();
        public static string jh = "";
        public static string name = "";
        public static bool zt = true;
        public static bool sszh = false;

        public static string ycz = "";
        public static string cName="";

        public static string cid="";
        public static string fenlei = "";
        public static string CurrentNorm = "";

        public static int isalert = 1;
        public static string qqInfo = "星辰软件软件-改进所有不合理之处,力求做到完美.欢迎您反馈意见!";
        public static string appDownUrl = "https://api.xingchen-api.example/";
        public static string onlineUrl = "https://api.xingchen-api.example/";
        public static string vipHomeUrl = "https://www.xingchen-api.example/#/login";
        /// <summary>
        /// Uses the apiUrl entry from the application configuration, and falls back to the built-in
        /// default when that entry is missing.
        /// </summary>
        public static string apiUrl = System.Configuration.ConfigurationManager.AppSettings["apiUrl"] ?? "https://api.xingchen-api.example";
        public static string guanggao="星辰软件技术研发中心专注于软件研发。主打产品SSC星辰系统[本产品不含任何后期软件,无风险]]";
        public static string gwUrl = "http://www.xingchen-soft.example";

        public static int UpdateStatus = 1;
        public static int alertPageStatus = 0;
        public static int alertWeb = 0;
        public static bool isOne = true;
        public static bool Even = false;
        public static bool lianCuoAlarm = true;
    }

    /// <summary>
    /// A plain record that repeats four of Public's fields by name and type (name, jh, ycz and
    /// _currentPlayType), so several such sets can be kept in mygx.
    /// </summary>
    public class myGX
    {
        public string name = "";
        public string jh = "";
        public string ycz = "";
        public LotteryPlayType _currentPlayType;

    }

}
