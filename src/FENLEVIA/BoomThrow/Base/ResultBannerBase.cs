/*
 * Base for result banners. PreInit caches the RectTransform and hides the banner. ShowResultBanner
 * places it at a given local position, fades it in, slides it to x = 0 after a delay, and then
 * calls the subclass ShowDone.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    public abstract class ResultBannerBase : CanvasRootObject
    {
        private RectTransform _rectTrs;

        public virtual void PreInit()
        {
            // PreInit must run before ShowResultBanner or GetHeight, because both read this cached
            // field.
            _rectTrs = GetComponent<RectTransform>();
            SetActiveCanvasGroup(false);
        }

        public virtual void InitReusltBanner()
        {
        }


        public virtual void ShowResultBanner(Vector2 showLocalPosition, float delay)
        {
            _rectTrs.localPosition = showLocalPosition;
            SetActiveCanvasGroup(true, 0.2f);
            transform.DOLocalMoveX(0, 0.3f).SetDelay(delay).OnComplete(ShowDone);
        }

        public virtual void HideResultBanner()
        {
            SetActiveCanvasGroup(false);
        }

        public float GetHeight()
        {
            return _rectTrs.sizeDelta.y;
        }

        public abstract void ShowDone();
        public abstract bool IsCanShow();

        public abstract void OnPressedBanner();
    }
}
