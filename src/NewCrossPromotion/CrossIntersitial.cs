/*
 * Displays a full-screen interstitial from a downloaded InterModel: bound content, a bundled close
 * button and a tinted play button. BindResources must succeed before ShowIntersitial does
 * anything. Tapping opens the platform's store link. Closing destroys the content sprite, asks
 * NewCrossPromotionManager to release interstitial assets and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Util;
using NewCrossPromotion.Util;

namespace NewCrossPromotion
{
    public class CrossIntersitial : MonoBehaviour
    {
        [SerializeField] private Image closeImg;
        [SerializeField] private Image contentImg;
        [SerializeField] private Image playImg;
        [SerializeField] private DOTweenAnimation playAni;

        private InterModel curInterModel;
        protected bool canShow;

        public void BindResources(InterModel newInterModel, bool showImmediately)
        {
            // A null or incomplete model leaves canShow false, so later ShowIntersitial calls do
            // nothing.
            if (newInterModel == null || !newInterModel.IsDownDone())
            {
                Debug.Log("[CP] INTER MODEL CAN'T BIND!!");
                return;
            }

            curInterModel = newInterModel;

            AttachAndSetNative(closeImg, NewCrossPromotionUtil.GetBtnCloseSprite());
            AttachAndSetNative(contentImg, curInterModel.content);
            // The color code is trimmed first, so surrounding spaces or a trailing newline from a
            // text file don't fail the HTML color parse.
            ColorUtility.TryParseHtmlString(curInterModel.playColorCode.Trim(), out var playColor);
            playImg.color = playColor;

            canShow = true;

            if (showImmediately)
                ShowIntersitial();
        }

        private void AttachAndSetNative(Image img, Sprite spr)
        {
            img.sprite = spr;
            img.SetNativeSize();
        }

        public virtual void ShowIntersitial()
        {
            Debug.Log("SHOW INTER!!!!!!");
            if (!canShow)
                return;

            gameObject.SetActive(true);
            playAni.DOPlay();
        }

        public void OnPressedCloseButton()
        {
            // Re-enables the back key handler and expects a bound model, since it reads
            // curInterModel.content.
            Singleton<BackKeyManager>.Instance.isEnable = true;

            Destroy(curInterModel.content);
            Pattern.Singleton<NewCrossPromotionManager>.Instance.ReleaseAssets(CrossPromoType.inter);
            // DestroyImmediate removes the view within this call, so nothing can show it again.
            DestroyImmediate(gameObject);
        }

        public void OnPressedIntersitial()
        {
            if (curInterModel != null)
            {
                // On platforms other than Android and iOS a tap opens nothing.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        Application.OpenURL(curInterModel.andLink);
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        Application.OpenURL(curInterModel.iosLink);
                        break;
                }
            }
        }
    }
}
