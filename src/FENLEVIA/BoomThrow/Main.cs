/*
 * Boots the game from Unity's Start. PreSetting fixes engine-wide options first. Then each manager
 * singleton is initialised in a fixed sequence and a cross-promotion coroutine is started on this
 * object. Finally the title scene is shown and the default skin applied.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Native;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow
{
	public class Main : MonoBehaviour
	{
		private void Start ()
		{
			PreSetting ();
			
			// Game data comes first because AdManager's init reads its userInfo and adInfo right
			// away.
			Singleton<GameDataManager>.Instance.InitGameDataManager ();
			StartCoroutine(NewCrossPromotion.Pattern.Singleton<NewCrossPromotion.NewCrossPromotionManager>.Instance.InitNewCrossPromotionManager(true, true, false));
			Singleton<BillingManager>.Instance.InitBillingManager ();
			Singleton<GameServiceManager>.Instance.InitGameServiceManager ();
			Singleton<NotificationManager>.Instance.InitNotificationManager ();
			Singleton<AdManager>.Instance.InitAdManager ();
			Singleton<FirebaseManager>.Instance.InitFirebaseManager ();
			Singleton<SoundManager>.Instance.InitSoundManager (true);
			Singleton<BackKeyManager>.Instance.InitBackKeyManager ();
			Singleton<SkinManager>.Instance.InitSkinManager ();
			Singleton<CommonTopbar>.Instance.InitCommonTopbar ();
			Singleton<GameSceneManager>.Instance.InitSceneManager ();
			Singleton<IngameController>.Instance.InitGameManager ();
			Singleton<PopupManager>.Instance.InitPopupManager ();
			
			// The scene change runs only after every manager above has been initialised.
			Singleton<GameSceneManager>.Instance.ChangeScene (SceneType.Title, false, false);
			
			Singleton<SkinManager>.Instance.SetDefualtSkin(0f);
		}

		public void PreSetting ()
		{
			// Turns off Unity's logger, so every Debug.Log in the managers below prints nothing.
			Debug.unityLogger.logEnabled = false;
			Application.targetFrameRate = 60;
			Input.multiTouchEnabled = false;
			
			DOTween.Init();
		}
	}
}
