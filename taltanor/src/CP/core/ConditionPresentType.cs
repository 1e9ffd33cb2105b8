/*
 * Names three presentation modes; Auto is zero and thus the default value.
 */
namespace taltanor.CP.core
{
    public enum ConditionPresentType
    {
        Auto,
        Code,
        Chart
    }
}
