/*
 * Shows a promotional banner whose background, app icon and tap target come from a bound
 * BannerModel. It slides in from the left, then bounces its icon on a loop. Callers bind a model,
 * call SetPrePosition to reset the layout, then run ShowBanner as a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using FENLEVIA.BoomThrow.UI;

namespace GarmeRen
{
    public class CrossBanner : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Image bg;
        [SerializeField] private Image appIcon;

        private BannerModel defaultBanner;
        private string bannerLink;
        private BannerModel curBannerModel;

        private Coroutine iconAni;
        private RectTransform rectTrs;

        private Vector2 oriAnchoredPos;

        /// <summary>
        /// Ignores a null or incomplete model and keeps whatever was bound before, so
        /// curBannerModel stays null until a complete model arrives.
        /// </summary>
        public void BindResources(BannerModel newBannerModel)
        {
            if (newBannerModel == null || !newBannerModel.IsAllDownloadDone())
            {
                Debug.Log("[CP] BANNER MODEL IS NOT BIND!!");
                return;
            }

            curBannerModel = newBannerModel;
            AttachToBanner(curBannerModel);
        }

        public void SetPrePosition()
        {
            gameObject.SetActive(true);

            // Caches the RectTransform and its start position on the first call only, so
            // ShowBanner needs SetPrePosition to have run first.
            if (rectTrs == null)
            {
                rectTrs = GetComponent<RectTransform>();
                oriAnchoredPos = rectTrs.anchoredPosition;
            }

            rectTrs.anchoredPosition = oriAnchoredPos;

            var appIconTrs = appIcon.transform;
            appIconTrs.localPosition = new Vector3(92, 0);
        }

        public virtual IEnumerator ShowBanner()
        {
            if (curBannerModel == null)
                yield break;

            // Starts 960 units left of its resting x and waits for the 0.4-second slide to x 0
            // before the icon loop begins.
            rectTrs.anchoredPosition = new Vector2(-960f, rectTrs.anchoredPosition.y);
            yield return rectTrs.DOAnchorPosX(0f, 0.4f).WaitForCompletion();

            if (iconAni != null)
                StopCoroutine(iconAni);

            iconAni = StartCoroutine(PlayAppIconAni());
            yield return null;
        }

        private void AttachToBanner(BannerModel bm)
        {
            // Clears old listeners so rebinding doesn't stack handlers; on platforms other than
            // Android and iOS the button gets none.
            button.onClick.RemoveAllListeners();
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    button.onClick.AddListener(() => { OnPressedCrossBanner(bm.andLink); });
                    break;
                case RuntimePlatform.IPhonePlayer:
                    button.onClick.AddListener(() => { OnPressedCrossBanner(bm.iosLink); });
                    break;
            }

            bg.sprite = bm.bannerBG;
            bg.SetNativeSize();

            appIcon.sprite = bm.appIcon;
            appIcon.SetNativeSize();
        }

        private IEnumerator PlayAppIconAni()
        {
            Transform iconTrs = appIcon.transform;

            // Each pass lifts the icon to y 110, bounces it back to 0, then rests 5 seconds;
            // disabling the component ends the loop and the icon snaps to y 0.
            while (enabled)
            {
                yield return iconTrs.DOLocalMoveY(110, 0.3f).WaitForCompletion();
                yield return iconTrs.DOLocalMoveY(0, 0.7f).SetEase(Ease.OutBounce, 2f)
                    .WaitForCompletion();
                yield return new WaitForSeconds(5f);
            }

            iconTrs.DOLocalMoveY(0, 0);
        }

        private void OnPressedCrossBanner(string appLink)
        {
            Application.OpenURL(appLink);
        }
    }
}
