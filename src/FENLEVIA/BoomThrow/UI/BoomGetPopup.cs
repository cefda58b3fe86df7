/*
 * Popup announcing a newly unlocked bomb skin. PopupManager calls Init before each show, and Init
 * reads the id that BoomGetSection stored in GlobalValue.newBoomId and looks up its name and
 * sprite. Closing sends the bomb store back to its list section. Using the skin saves it as the
 * equipped one and goes to the title scene.
 */
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class BoomGetPopup : AnimationPopup, MPInit
    {
        [SerializeField] ParticleSystem _ps;
        [SerializeField] Image _getBoomImage;
        [SerializeField] Text _boomNameText;

        public void Init()
        {
            var newBoomId = GlobalValue.newBoomId;

            // newBoomId indexes both skin arrays, so it must be within their length.
            string boomName = SdbInstance<CommonSetting>.Get().skinNames[newBoomId];
            Sprite boomSprite = SdbInstance<CommonSetting>.Get().skinSprites[newBoomId];

            _getBoomImage.sprite = boomSprite;
            _boomNameText.text = boomName;

            SoundManager.Instance.PlayEffect(EffectSound.GetNewBoomPopup);
        }

        public void OnParticle()
        {
            _ps.Play();
        }

        public override void OnPressedBackKey ()
        {
            if (!isShown) return;

            // Both close paths run the base behaviour first, then switch the bomb store back to
            // its list section.
            base.OnPressedBackKey();
            
            // The cast expects the BoomStore scene to be a BoomStoreScene; any other type throws
            // InvalidCastException.
            var boomStoreScene = (BoomStoreScene)GameSceneManager.Instance.GetScene(SceneType.BoomStore);
            boomStoreScene.ChangeSection("BoomList");
        }

        public override void OnPressedCloseButton ()
        {
            if (!isShown) return;

            base.OnPressedCloseButton();
            
            var boomStoreScene = (BoomStoreScene)GameSceneManager.Instance.GetScene(SceneType.BoomStore);
            boomStoreScene.ChangeSection("BoomList");
        }

        public void OnPressedUseButton()
        {
            if (!isShown) return;

            // Hides through the manager so the popup stack stays in step, then saves only
            // boomUsingId before leaving for the title scene.
            PopupManager.Instance.PopHidePopup();
            
            // userInfo 폭탄 변경하기
            UserInfo userInfo = GameDataManager.Instance.userInfo;
            userInfo.boomUsingId = GlobalValue.newBoomId;
            userInfo.SaveData(nameof(userInfo.boomUsingId));
            
            // 타이틀 씬으로 감
            GameSceneManager.Instance.ChangeScene(SceneType.Title, false, false);
        }
    }
}
