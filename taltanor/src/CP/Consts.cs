/*
 * String constants shared across the program, held in one static class. Apart from DATEFORMAT,
 * each value is its field name in mixed case; SERVICESTATE, for instance, holds ServiceState.
 * These are const fields, so the C# compiler copies each value into every place that reads it. A
 * changed value therefore reaches code in another assembly only after that code is rebuilt.
 */
namespace taltanor.CP
{
    public static class Consts
    {
        public const string SERVICE = "Service";
        public const string SERVICESTATE = "ServiceState";
        public const string SERVICE_EXPIRATION = "ServiceExpiration";
        public const string SERVICE_PARENT = "ServiceParent";
        public const string SERVICE_PERMISSION = "ServicePermission";
        public const string SERVICERANK = "ServiceRank";
        public const string RESPONSE = "Response";
        public const string REMARK = "Remark";
        public const string USERNAME = "UserName";
        public const string RESULT = "Result";
        public const string DATA = "Data";
        public const string CID = "CID";
        public const string SIGN = "Sign";
        public const string SAFESIGN = "SafeSign";
        public const string SAFESIGN2 = "SafeSign2";
        public const string INITCODE = "InitCode";
        public const string SESSIONID = "SessionID";
        public const string SESSIONCODE = "SessionCode";
        public const string NOTETIME = "NoteTime";
        public const string TYPE = "Type";
        public const string DATAID = "DataID";
        public const string DATACOUNT = "DataCount";
        public const string ITEM = "Item";
        public const string ID = "ID";
        public const string CPDATA = "CPData";
        public const string TIME = "Time";
        public const string DATE = "Date";
        /// <summary>
        /// This is a .NET custom format string: a four-digit year, two-digit month and day, then HH
        /// for a 24-hour clock, so afternoon times carry no AM/PM marker.
        /// </summary>
        public const string DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string NEEDPWD = "NeedPwd";
        /// <summary>
        /// Unlike the other keys, this value keeps its underscores.
        /// </summary>
        public const string AUTO_DATA_UPDATE = "Auto_Data_Update";
        public const string SHAREURL = "ShareUrl";
        public const string PLANDATA = "PlanData";
        public const string PLANSAFECODE = "PlanSafeCode";
        public const string QQ = "QQ";
        public const string EMAIL = "Email";
        public const string MES = "Mes";
        public const string PWD = "Pwd";
        public const string SSKEYID = "SSKeyID";
    }
}
