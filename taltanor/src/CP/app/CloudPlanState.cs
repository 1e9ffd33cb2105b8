/*
 * Lists four cloud plan states; Uninitialized is zero, so it is the default.
 */
using System.Windows;
using System.Windows.Controls;
using taltanor.CP.core;
using taltanor.CP.app;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    public enum CloudPlanState
    {
        Uninitialized,
        Norm,
        Error,
        Unauthorized
    }
}
