/*
 * Defines two enumerations: a valid or invalid data state, and message kinds.
 */
namespace myDataTypeDefi
{
    public enum DataState
    {
        Invalid = 0, Valid = 1
    }


    public enum MessageType
    {
        Common = 0,
        Ok = 1,
        Error = 2,
        Warn = 3,
        Question = 4,
    }




}
