/*
 * Names three states; Uninitialized is zero and thus the default value.
 */
using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// 方案进行的状态
    /// </summary>
    public enum TermPlanState
    {
        Uninitialized,
        Norm,
        Error
    }
}
