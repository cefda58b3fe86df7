/*
 * Wraps the store list in a scene. PreInit builds the list once, and each ShowWill hides the top
 * bar's goods, shows the banner, requests a rewarded video and refreshes prices before the base
 * show. The back key returns to the saved earlier scene, or to Title if there is none.
 */
using System.Collections;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.UI
{
    public class StoreScene : SceneBase
    {
        [SerializeField] private StoreList _storeList;

        public override void PreInit()
        {
            base.PreInit();
            
            _storeList.PreInitStoreList();
        }

        public override IEnumerator ShowWill()
        {
            Singleton<CommonTopbar>.Instance.ShowGoodType(false, GoodsType.Coin);
            Singleton<AdManager>.Instance.ShowBanner(true, 0f);
            Singleton<AdManager>.Instance.RequestRewardedVideo();
            
            _storeList.InitStoreList();

            yield return base.ShowWill();
        }

        public override void OnPressedBackKey()
        {
            if (!Singleton<GameSceneManager>.Instance.ChangeSaveBeforeScene())
            {
                Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.Title);
            }
        }
    }
}
