using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Util;

namespace GarmeRen
{
    public class CrossIntersitial : MonoBehaviour
    {
        [SerializeField] private Image closeImg;
        [SerializeField] private Image contentImg;
        [SerializeField] private Image playImg;
        [SerializeField] private DOTweenAnimation playAni;

        private IntersitialModel curInterModel;
        protected bool canShow;

        public void BindResources(IntersitialModel newInterModel, bool showImmediately)
        {
            if (newInterModel == null || !newInterModel.IsAllDownloadDone())
            {
                Debug.Log("[CP] INTER MODEL CAN'T BIND!!");
                return;
            }

            curInterModel = newInterModel;

            AttachAndSetNative(closeImg, curInterModel.btn_close);
            AttachAndSetNative(contentImg, curInterModel.content);
            AttachAndSetNative(playImg, curInterModel.btn_play);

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

            if (Singleton<GameSceneManager>.Instance.CurrSceneType == SceneType.Title)
                Singleton<BackKeyManager>.Instance.isEnable = false;

            gameObject.SetActive(true);
            playAni.DOPlay();
        }

        public void OnPressedCloseButton()
        {
            Singleton<BackKeyManager>.Instance.isEnable = true;

            Destroy(curInterModel.btn_play);
            Destroy(curInterModel.content);
            Singleton<CrossPromotionManager_new>.Instance.Release();
            DestroyImmediate(gameObject);
        }

        public void OnPressedIntersitial()
        {
            if (curInterModel != null)
            {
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
