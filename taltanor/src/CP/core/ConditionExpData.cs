/*
 * Immutable value holding a Result code, Data and Remarks. The constructor chains to this() so
 * that the struct's auto-properties can be assigned, and every argument has a default.
 */
namespace taltanor.CP.core
{
    /// <summary>
    /// 条件表达式类
    /// </summary>
    public struct ConditionExpData
    {
        public int Result
        {
            get;
            private set;
        }

        public string Remarks
        {
            get;
            private set;
        }

        public string Data
        {
            get;
            private set;
        }

        public ConditionExpData(int result = 0, string data = null, string remarks = null)
            : this()
        {
            this.Result = result;
            this.Data = data;
            this.Remarks = remarks;
        }
    }
}
