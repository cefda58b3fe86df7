/*
 * Bomb store screen. When shown, it sets up the topbar and ad banner and opens either the bomb-get
 * section or the bomb list, depending on a one-shot global flag. The back key goes to the current
 * section if it can handle it, otherwise back to the title scene.
 */
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class BoomStoreScene : SceneBase
    {
        public override void PreInit()
        {
            base.PreInit();
        }

        public override IEnumerator ShowWill()
        {
            Singleton<CommonTopbar>.Instance.ShowGoodType(false, GoodsType.Coin);
            Singleton<AdManager>.Instance.ShowBanner(true, 0);
            
            if (GlobalValue.isImmediatelyGetBoom)
            {
                // The flag is cleared before switching, so later visits open the list.
                GlobalValue.isImmediatelyGetBoom = false;
                ChangeSection("BoomGet");
            }
            else
                ChangeSection("BoomList");
            
            yield return base.ShowWill();
        }

        public override void OnPressedBackKey()
        {
            // Sections that implement ISectionBackable handle back themselves; any other section
            // makes the store return to title.
            var section = _sectionDictionary[currSection] as ISectionBackable;
            if (section != null)
            {
                section.OnPressedBack();
            }
            else
            {
                Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.Title, false, false);
            }
        }
    }
}
