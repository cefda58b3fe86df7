/*
 * Result banner promoting another app for a coin reward. Each show fills the icon and name from
 * the next entry of a cross-promotion list, in round-robin order. A press grants the click reward,
 * saves a cooldown time, returns to the title scene and opens the entry's store link for the
 * current platform.
 */
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class MpFreeCoinResultBanner : ResultBannerBase
    {
        [SerializeField] private Text _adFreeReward;

        [SerializeField] private Text _appNameText;
        [SerializeField] private Image _appIconImage;

        private List<NewCrossPromotion.BannerIconModel> _bannerIconModelList;
        private NewCrossPromotion.BannerIconModel _currIconModel;
        private AdInfo _adInfo;
        private CommonSetting _commonSetting;

        private int currIdx;
        
        public override void PreInit()
        {
            base.PreInit();

            _commonSetting = SdbInstance<CommonSetting>.Get();
            _adInfo = Singleton<GameDataManager>.Instance.adInfo;
        }

        /// <summary>
        /// Restarts the rotation. ShowResultBanner indexes this list, so it must be set and
        /// non-empty before the first show.
        /// </summary>
        private void OnPrepareMpFreeCoinRes(List<NewCrossPromotion.BannerIconModel> bannerIconModelList)
        {
            _bannerIconModelList = bannerIconModelList;
            currIdx = 0;
        }

        public override void ShowResultBanner(Vector2 showLocalPosition, float delay)
        {
            _adFreeReward.text = _commonSetting.mpClickReward.ToString();
                
            _currIconModel = _bannerIconModelList[currIdx];
            _appIconImage.sprite = _currIconModel.appIcon;
            _appIconImage.SetNativeSize();
            _appNameText.text = _currIconModel.appName;

            // Wraps to 0 after the last entry; with 3 entries, shows go 0, 1, 2, 0.
            currIdx++;
            if (currIdx == _bannerIconModelList.Count)
                currIdx = 0;
            
            base.ShowResultBanner(showLocalPosition, delay);
        }

        public override void ShowDone()
        {
            
        }

        public override bool IsCanShow()
        {
            return false;
        }

        public override void OnPressedBanner()
        {
            // The next allowed time is local now plus the configured pacing minutes, saved at
            // once.
            _adInfo.resetMpCoinTime = System.DateTime.Now.AddMinutes(_commonSetting.mpCoinPacingMin);
            _adInfo.SaveData("resetMpCoinTime");
            var userInfo = Singleton<GameDataManager>.Instance.userInfo;
            userInfo.coin += _commonSetting.mpClickReward;
            userInfo.SaveData("coin");
            
            // Counts the topbar coin value up to the new total over 0.4 seconds.
            Singleton<CommonTopbar>.Instance.ChangeGoodsValue(GoodsType.Coin, userInfo.coin, GoodsChangeType.CountUp, 0.4f);
            Debug.Log("[KT] MP RESET TIME: " + _adInfo.resetMpCoinTime);

            Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.Title);

            // Opens the Android or iOS link of the entry shown; other platforms open nothing.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Application.OpenURL(_currIconModel.andLink);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    Application.OpenURL(_currIconModel.iosLink);
                    break;
            }
        }
    }
}
