/*
 * Result-screen banner that offers coins for watching a rewarded video. It is showable only when
 * the ad manager reports that a coin-reward video can play. Pressing it sets a global flag saying
 * the reward came from the result banner, then requests that video.
 */
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class AdFreeCoinResultBanner : ResultBannerBase
    {
        [SerializeField] private Text _adFreeReward;

        private CommonSetting _commonSetting;
        public override void PreInit()
        {
            base.PreInit();
            _commonSetting = SdbInstance<CommonSetting>.Get();
        }

        public override void ShowResultBanner(Vector2 showLocalPosition, float delay)
        {
            // The label is read on every show rather than once in PreInit, so it follows the
            // current setting.
            _adFreeReward.text = _commonSetting.adReward.ToString();
            base.ShowResultBanner(showLocalPosition, delay);
        }

        public override void ShowDone()
        {
        }

        public override bool IsCanShow()
        {
            return Singleton<AdManager>.Instance.IsCanShow(RewardType.coinReward);
        }

        public override void OnPressedBanner()
        {
            GlobalValue.coinRewardInResultBanner = true;
            Singleton<AdManager>.Instance.ShowRewardVideo(RewardType.coinReward);
        }
    }
}
