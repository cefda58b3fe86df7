/*
 * One currency counter in the top bar: it holds the number, mirrors it into a text label and opens
 * the store when tapped. Every write to CurrGoodsCost also updates the label, so a tween updates
 * the display just by setting the property each frame.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

using FENLEVIA.BoomThrow.Data;

namespace FENLEVIA.BoomThrow.UI
{
    public class GoodsArea: CanvasRootObject
    {
        [SerializeField] private Text goodsText;

        private int goodsCost;

        /// <summary>
        /// The setter writes the label too, which is why the count-up tween goes through this
        /// property rather than the field.
        /// </summary>
        public int CurrGoodsCost
        {
            get { return goodsCost; }
            set
            {
                goodsCost = value;
                goodsText.text = goodsCost.ToString();
            }
        }
        public bool isShown { get; set; }
        public bool IsTouchLocked { get; set; }

        private GoodsType _goodsType;

        public void InitGoodsArea(int newGoodsCost, GoodsType goodsType)
        {
            CurrGoodsCost = newGoodsCost;

            isShown = false;
            _goodsType = goodsType;
            IsTouchLocked = false;
        }

        #region !- - Change Goods Value
        /// <summary>
        /// CountUp tweens the integer from its current value, so going from 100 to 40 counts down;
        /// while the tween runs, CurrGoodsCost holds an in-between value. OncePunchScale sets the
        /// value at once. A new change stops a count that is still running.
        /// </summary>
        public void ChangeGoodsValue(int newValue, GoodsChangeType changeType = GoodsChangeType.CountUp, float changeTime = 0.5f)
        {
            this.DOKill();
            switch(changeType)
            {
                case GoodsChangeType.CountUp:
                    DOTween.To(() => CurrGoodsCost, (x) => CurrGoodsCost = x, newValue, changeTime).SetTarget(this);
                    break;
                case GoodsChangeType.OncePunchScale:
                    CurrGoodsCost = newValue;
                    // Completes any running punch first, so each new punch starts from the resting
                    // scale.
                    goodsText.transform.DOComplete();
                    goodsText.transform.DOPunchScale(new Vector3(0.3f, 0.3f), changeTime);
                    break;
                case GoodsChangeType.Once:
                    CurrGoodsCost = newValue;
                    break;
            }
        }
        #endregion

        #region !- - Input Functions
        /// <summary>
        /// Ignored while IsTouchLocked; only Coin has an action, which switches to the store scene.
        /// </summary>
        public void OnPressedGoodsArea()
        {
            if (IsTouchLocked)
            {
                return;
            }

            switch(_goodsType)
            {
                case GoodsType.Coin:
                    GameSceneManager.Instance.ChangeScene(SceneType.Store);
                    break;
            }
        }
        #endregion
    }
}
