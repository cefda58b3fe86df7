/*
 * Button contract holding a reward kind and an enabled flag, updated with the remaining cooldown
 * as a TimeSpan.
 */
using System;

namespace FENLEVIA.BoomThrow.Native
{
    public interface ICoolDownButton
    {
        RewardType rewardType { get; set; }
        bool IsEnabled { get; set; }
        void UpdateCoolDown(TimeSpan leftTime);
        void EnableButton(bool isEnable);
    }
}
