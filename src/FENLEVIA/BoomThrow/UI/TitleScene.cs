/*
 * Runs the title screen. ShowWill fills the best score and combo from saved user info, shows the
 * title view of the in-game scene, and hides the banner and notification before the base show.
 * ShowDone starts the looping tap-to-start and logo animations and shows the notification when
 * coins reach the dice price, and DimissWill stops and resets them. The back key closes one open
 * cross-promotion view at a time, or quits. The store buttons ignore presses during a scene
 * transition and hide the title view before leaving.
 */
using System.Collections;
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Extensions;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class TitleScene : AnimatorScene
    {
        [SerializeField] private Text _bestScoreText;
        [SerializeField] private Text _bestComboText;
        
        [SerializeField] private Animator _logoAnimator;
        [SerializeField] private Transform _tapToStartTransform;

        [SerializeField] private RectTransform _bottomButtonsRectTrs;

        [SerializeField] private DOTweenAnimation _notiAnimation;
        
        public override IEnumerator ShowWill()
        {
            Singleton<CommonTopbar>.Instance.ShowGoodType(false, GoodsType.Coin);

            var userInfo = Singleton<GameDataManager>.Instance.userInfo;

            _bestScoreText.text = userInfo.bestScore.ToString();
            _bestComboText.text = userInfo.bestCombo.ToString();

            Singleton<IngameController>.Instance.ShowForTitle();
            
            Singleton<AdManager>.Instance.ShowBanner(false, 0f);
            
            _notiAnimation.gameObject.SetActive(false);

            yield return base.ShowWill();
        }

        public override void ShowDone()
        {
            base.ShowDone();

            _bottomButtonsRectTrs.anchoredPosition = new Vector2(0f, 175f);

            // Loops forever as a yoyo between the current scale and 0.85, taking 0.4 s each way;
            // DimissWill kills it.
            _tapToStartTransform.DOScale(0.85f, 0.4f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            _logoAnimator.enabled = true;
            // Restarts the "Loop" state from time 0; layer -1 lets Unity pick the first layer that
            // has the state.
            _logoAnimator.Play("Loop", -1, 0f);
            
            //BoomStore 접속 가능 팝업
            if (Singleton<GameDataManager>.Instance.userInfo.coin >= SdbInstance<CommonSetting>.Get().dicePrice)
            {
                _notiAnimation.DORestart();
                _notiAnimation.gameObject.SetActive(true);
            }
            else
            {
                _notiAnimation.gameObject.SetActive(false);
            }
        }

        public override IEnumerator DimissWill()
        {
            _notiAnimation.gameObject.SetActive(false);
            
            // Disabling the animator leaves the logo in whatever pose it stopped at, so scale and
            // rotation are reset by hand to identity.
            _logoAnimator.enabled = false;
            _logoAnimator.transform.localScale = Vector3.one;
            _logoAnimator.transform.rotation = Quaternion.identity;

            // The tween is killed before the reset so the running loop cannot overwrite the reset
            // scale.
            _tapToStartTransform.DOKill();
            _tapToStartTransform.ResetAll(true);

            yield return base.DimissWill();

            // Rewinds only after the base dismissal, while the notification is already hidden, so
            // it starts fresh the next time DORestart runs.
            _notiAnimation.DORewind();
        }

        public override void OnPressedBackKey()
        {
            // Each back press closes only one layer: an active cross-promotion video first, then
            // an open cross interstitial; the app quits only when neither is showing.
            if (NewCrossPromotion.Pattern.Singleton<NewCrossPromotion.NewCrossPromotionManager>.Instance.CurVideoModel != null)
            {
                var crossVideo = NewCrossPromotion.Pattern.Singleton<NewCrossPromotion.NewCrossPromotionManager>.Instance.crossVideo;

                if (crossVideo != null && crossVideo.IsActive())
                {
                    crossVideo.OnPressedCloseButton();
                    return;
                }
            }
            
            if (NewCrossPromotion.Pattern.Singleton<NewCrossPromotion.NewCrossPromotionManager>.Instance.CurInterModel != null)
            {
                var crossInter = NewCrossPromotion.Pattern.Singleton<NewCrossPromotion.NewCrossPromotionManager>.Instance.crossIntersitial;
                
                if (crossInter != null && crossInter.gameObject.activeSelf)
                {
                    crossInter.OnPressedCloseButton();
                    return;
                }
            }
            
            Application.Quit();
        }

        public void OnPressedSettingButton()
        {
            Singleton<PopupManager>.Instance.ShowPopup(PopupType.SettingPopup, false);
        }

        public void OnPressedRankingButton()
        {
            Singleton<GameServiceManager>.Instance.ShowHighScoreRanking(RankingBoardType.showAll);
        }

        public void OnPressedStart()
        {
            Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.InGame);
        }

        public void OnPressedBoomStore()
        {
            // Ignores presses during a transition so a double tap cannot start a second scene
            // change or hide the title view twice.
            if (Singleton<GameSceneManager>.Instance.IsTransition)
                return;
            
            Singleton<IngameController>.Instance.HideForTitle();
            Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.BoomStore);
        }
        
        public void OnPressedStore()
        {
            if (Singleton<GameSceneManager>.Instance.IsTransition)
                return;
            
            Singleton<IngameController>.Instance.HideForTitle();
            Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.Store);
        }
    }
}
