/*
 * Bomb-store section that buys a random new skin. Before its show animation it picks an id the
 * user does not own, charges the dice price, saves the owned list and the coins, logs the new
 * count, animates the coin bar and plays the dice sound. While the section is up, taps on the coin
 * counter are ignored. The end-of-animation event unlocks the counter and opens BoomGetPopup,
 * which reads the id from GlobalValue.newBoomId.
 */
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.UI
{
    public class BoomGetSection : AnimationSection , ISectionBackable
    {
        private CommonSetting _commonSetting;

        public override void PreInit()
        {
            base.PreInit();

            _commonSetting = SdbInstance<CommonSetting>.Get();
        }

        public override IEnumerator ShowSection()
        {
            CommonTopbar.Instance.TouchLockGoodsType(GoodsType.Coin, true);
            
            // Get Random Boom Skill Ids
            var userInfo = GameDataManager.Instance.userInfo;
            int dicePrice = _commonSetting.dicePrice;

            int randomId = GetRandomId(_commonSetting.skinSprites.Length, userInfo.boomIdList);
            GlobalValue.newBoomId = randomId;
            
            // No balance check is made here, so coin must be at least dicePrice before this
            // section is shown. Both fields are saved before any animation, so the purchase stays
            // if the user backs out. The 0.2 s count then runs, for example, from 500 down to 200
            // for a price of 300.
            userInfo.coin -= dicePrice;
            userInfo.boomIdList.Add(randomId);

            // Save Datas
            userInfo.SaveData(nameof(userInfo.boomIdList),nameof(userInfo.coin));

            // Analytics
            FirebaseManager.Instance.AnalyticsCharacterCount(userInfo.boomIdList.Count);

            // Change Goods Value
            CommonTopbar.Instance.ChangeGoodsValue(GoodsType.Coin, userInfo.coin, GoodsChangeType.CountUp, 0.2f);

            SoundManager.Instance.PlayEffect(EffectSound.GetNewBoomDice);

            yield return base.ShowSection();
        }

        private int GetRandomId(int idLength, List<int> execptionIdList)
        {
            if (idLength >= execptionIdList.Count)
            {
                new UnityException("I CANT GET RANDOM ID!!");
            }

            List<int> randomIds = new List<int>();
            // Collects every id from 0 to idLength - 1 that is not owned, then picks one evenly:
            // with 5 skins and {0, 2} owned it picks from {1, 3, 4}. If every id is owned the list
            // is empty and indexing throws.
            for(int i = 0; i < idLength; i++)
            {
                if (execptionIdList.Contains(i))
                    continue;

                randomIds.Add(i);
            }

            return randomIds[Random.Range(0, randomIds.Count)];
        }

        public void OnPressedBack()
        {
            CommonTopbar.Instance.TouchLockGoodsType(GoodsType.Coin, false);

            sectionAnimator.enabled = false;
            // 뒤로 가기만 했어
            var boomStore = (BoomStoreScene)GameSceneManager.Instance.GetScene(SceneType.BoomStore);
            // Unlocks the coin counter and disables the section animator, which stops its
            // animation events so the popup is not opened, then returns to the list; the purchase
            // is already saved.
            boomStore.ChangeSection("BoomList");
        }

        // Animation Event에 등록
        public void OnEndedSectionAnimation()
        {
            // Unlocks the coin counter before the popup takes over; the popup's close and use
            // buttons are what leave this section.
            CommonTopbar.Instance.TouchLockGoodsType(GoodsType.Coin, false);

            PopupManager.Instance.ShowPopup(PopupType.BoomGetPopup);
        }
    }
}
