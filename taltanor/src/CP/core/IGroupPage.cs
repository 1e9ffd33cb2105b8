/*
 * Extends IPage with reading and writing config, adding and clearing conditions, and a two-integer
 * metadata query.
 */
using System.Xml.Linq;
using myDataTypeDefi;

namespace taltanor.CP.core
{
    public interface IGroupPage : IPage
    {
        ObjectResult GetConfig();
        void SetConfig(XElement config);

        ObjectResult GetFunctionMetadata(int num, int num2);

        void AddCondition(IGroupCondition condition);
        void ClearCondition();
    }
}
