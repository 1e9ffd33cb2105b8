/*
 * Names three range kinds; TuoDan is zero and thus the default value.
 */
namespace taltanor.CP.core
{
    public enum RangeType
    {
        TuoDan,
        DanMa,
        ShaMa
    }
}
