/*
 * Base for call results; a new instance starts with Result -1 and Remarks "系统错误" until a caller
 * overwrites them.
 */
namespace taltanor.CP
{
    public class ResultBase
    {
        public int Result { get; set; }
        public string Remarks { get; set; }
        public ResultBase()
        {
            Result = -1;
            Remarks = "系统错误";
        }
    }
}
