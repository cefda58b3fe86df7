/*
 * Two reward kinds with fixed values, coins or continuing; coinReward is the default.
 */
namespace FENLEVIA.BoomThrow.Native
{
    public enum RewardType
    {
        coinReward = 0,
        continueReward = 1
    }
}
