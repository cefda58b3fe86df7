/*
 * Drives the top bar of currency counters through a serialized map from goods type to its
 * GoodsArea. InitCommonTopbar fills each area from the saved user data and hides them all at once.
 * Screens then show or hide chosen types with a short fade, push new values with a chosen
 * animation style, and lock taps while a purchase runs. Each area's isShown flag keeps repeated
 * show or hide calls from starting the fade again.
 */
using UnityEngine;
using UnityEngine.UI;
using FENLEVIA.Util;
using DG.Tweening;
using FENLEVIA.BoomThrow.Data;

namespace FENLEVIA.BoomThrow.UI
{
    /// <summary>
    /// A concrete serializable subclass lets the generic dictionary be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class GoodsDictionary : SerializableDictionary<GoodsType, GoodsArea>
    {
    }

    public class CommonTopbar : Singleton<CommonTopbar>
    {
        [SerializeField] private GoodsDictionary _goodsDictionary;
        
        public void InitCommonTopbar()
        {
            foreach (var item in _goodsDictionary)
            {
                GoodsType goodsType = item.Key;

                // Only Coin is initialised here; other keys get no value or type and no cleared
                // touch lock.
                switch (goodsType)
                {
                    case GoodsType.Coin:
                        item.Value.InitGoodsArea(GameDataManager.Instance.userInfo.coin, GoodsType.Coin);
                        break;
                }
            }

            // A fade time of zero hides the counters right away rather than over 0.1 s.
            HideAll(immediateHide: true);
        }

        #region !- - Show & Hide
        /// <summary>
        /// With isReset every area is hidden first, so only the listed types end up visible;
        /// without it, the listed types are added to whatever is shown. A type missing from the map
        /// throws KeyNotFoundException.
        /// </summary>
        public void ShowGoodType(bool isReset, params GoodsType[] goodsTypes)
        {
            if (isReset)
            {
                HideAll(immediateHide: true);
            }

            foreach (GoodsType item in goodsTypes)
            {
                GoodsArea goodsArea = _goodsDictionary[item];

                if (goodsArea.isShown)
                    continue;

                goodsArea.SetActiveCanvasGroup(true, 0.2f);
                goodsArea.isShown = true;
            }
        }

        /// <summary>
        /// Works like ShowGoodType with a faster 0.1 s fade; types already hidden are skipped.
        /// </summary>
        public void HideGoodType(params GoodsType[] goodsTypes)
        {
            foreach (GoodsType item in goodsTypes)
            {
                GoodsArea goodsArea = _goodsDictionary[item];

                if (!goodsArea.isShown)
                    continue;

                goodsArea.SetActiveCanvasGroup(false, 0.1f);
                goodsArea.isShown = false;
            }
        }

        /// <summary>
        /// Sets every isShown to false whatever its earlier state, which lets a later ShowGoodType
        /// fade them in again.
        /// </summary>
        public void HideAll(bool immediateHide = false)
        {
            foreach (var goodsArea in _goodsDictionary)
            {
                goodsArea.Value.SetActiveCanvasGroup(false, immediateHide ? 0f : 0.1f);
                goodsArea.Value.isShown = false;
            }
        }
        #endregion
        
        #region !- - Change Goods Value
        /// <summary>
        /// Unlike the show, hide and lock methods, this checks the key first and logs an error
        /// instead of throwing for an unmapped type.
        /// </summary>
        public void ChangeGoodsValue(GoodsType goodsType, int newValue, GoodsChangeType changeType, float changeTime = 0.4f)
        {
            if(!_goodsDictionary.ContainsKey(goodsType))
            {
                Debug.LogError("GoodType is wrong!: " + goodsType);

                return;
            }
            
            _goodsDictionary[goodsType].ChangeGoodsValue(newValue, changeType, changeTime);
        }
        #endregion

        #region !- - Touch Lock
        /// <summary>
        /// While locked, a tap on that area does nothing; see GoodsArea.OnPressedGoodsArea.
        /// </summary>
        public void TouchLockGoodsType(GoodsType goodsType, bool isTouchLock)
        {
            _goodsDictionary[goodsType].IsTouchLocked = isTouchLock;
        }
        #endregion
    }
}
