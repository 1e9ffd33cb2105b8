/*
 * Declares CurrentPlayType as a public class that has no members.
 */
namespace taltanor
{
    #region << 引	用 >>
    #endregion
    public class CurrentPlayType
    {
    }
}
