/*
 * Names four arrangement kinds, pairing permutation or combination with repetition rules.
 */
namespace taltanor.CP.app
{
    public enum LotteryArrangement
    {
        RepeatPermutation,
        DistrinctPermutation,
        RepeatCombination,
        DistrinctCombination
    }
}
