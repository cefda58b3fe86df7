/*
 * Bomb-store list section that shows the skin scroll view and the dice price. PreInit sets up the
 * scroll view and writes the price once. Each show initialises and refreshes the list before the
 * base show, and each hide releases it after starting the base hide, so newly bought skins appear
 * every time the section opens.
 */
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class BoomListSection : SectionBase
    {
        [SerializeField] BoomScrollView _boomScrollVeiw;

        [SerializeField] Text _dicePriceText;

        #region !- - Preferences
        public override void PreInit()
        {
            base.PreInit();

            _boomScrollVeiw.PreInitBoomScrollView();
            _dicePriceText.text = SdbInstance<CommonSetting>.Get().dicePrice.ToString();
        }
        #endregion

        #region !- - Show & Hide
        public override IEnumerator ShowSection()
        {
            _boomScrollVeiw.InitBoomScrollView();
            _boomScrollVeiw.RefreshBoomScrollView();
            yield return base.ShowSection();
        }

        public override void HideSection(float time = 0.1F)
        {
            base.HideSection(time);

            _boomScrollVeiw.ReleaseBoomScrollView() ;
        }
        #endregion
    }

}
