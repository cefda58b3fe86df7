/*
 * One cell of the skin grid. It shows a skin sprite or a lock sprite with a matching background
 * colour, plus a ring when equipped. Presses forward the stored cell index to the callback it was
 * given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Data;

namespace FENLEVIA.BoomThrow.UI
{
    public class BoomSkinCell : MonoBehaviour
    {
        public Button button;
        
        public Image circleBg;
        public Image usingCircleBg;
        
        public Image skinImage;
        public Sprite lockSprite;
        private Sprite _bombSprite;

        public Color lockColor;
        public Color openColor;
        
        private bool _isOpend;
        /// <summary>
        /// The setter also shows or hides the equipped ring.
        /// </summary>
        public bool IsUsing
        {
            get { return _isUsing; }
            set
            {
                _isUsing = value;
                usingCircleBg.enabled = _isUsing;
            }
        }
        public bool IsOpened
        {
            get { return _isOpend; }
            set
            {
                _isOpend = value;

                circleBg.color = _isOpend ? openColor :  lockColor;
                skinImage.sprite = _isOpend ? _bombSprite : lockSprite;
                // Index -1 is the dice cell, drawn at a fixed 240 by 240; other skins take their
                // sprite's native size.
                if (_cellIdx != -1)
                    skinImage.SetNativeSize();
                else
                    skinImage.rectTransform.sizeDelta = new Vector2(240, 240);
            }
        }


        private bool _isUsing;
        private BoomSkinButtonType _buttonType;
        private int _cellIdx;
        
        private Action<int> _buttonAction;
        
        public void InitBoomSkinCell(int cellIdx, Sprite diceSprite, int price, Action<int> onPressedGetRandomAction)
        {
            skinImage.sprite = diceSprite;
            skinImage.rectTransform.sizeDelta = new Vector2(240, 240);
            _buttonAction = onPressedGetRandomAction;
            _cellIdx = cellIdx;

            // Sets the backing field directly so the IsOpened setter does not replace the dice
            // sprite and size set above.
            _isOpend = true;
            IsUsing = false;
            button.interactable = true;
        }
        
        public void InitBoomSkinCell(int cellIdx, bool isHaving, bool isUsing, Sprite bombSprite, Action<int> onPressedSkinBuyAction)
        {
            _buttonType = BoomSkinButtonType.Skin;
            // Must be assigned before IsOpened below, because its setter uses this sprite when the
            // skin is owned.
            _bombSprite = bombSprite;
            _cellIdx = cellIdx;
            _buttonAction = onPressedSkinBuyAction;
            
            IsOpened = isHaving;
            // An unowned skin is never shown as equipped, and its button is disabled.
            if (!isHaving)
                IsUsing = false;
            else
            {
                IsUsing = isUsing;
            }
            button.interactable = isHaving;
        }

        public void OnPressedCellButton()
        {
            switch (_buttonType)
            {
                case BoomSkinButtonType.Skin:
                    // For skin cells, presses are ignored while the cell is locked.
                    if (!_isOpend)
                        return;
                    break;
            }

            Debug.Log("PRESSED!!" + _buttonType);

            _buttonAction.Invoke(_cellIdx);
        }
    }
}
