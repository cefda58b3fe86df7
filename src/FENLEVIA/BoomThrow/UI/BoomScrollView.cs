/*
 * Grid of bomb skins for the store. It holds one cell per configured skin sprite plus a leading
 * dice cell, so grid index i maps to skin id i - 1 and the dice maps to -1. PreInitBoomScrollView
 * sizes the grid from settings. RefreshBoomScrollView rebuilds the models from the saved owned
 * list and equipped id, then scrolls near the equipped row. The adapter fills cells through
 * UpdateCellViewsHolder only between InitBoomScrollView and ReleaseBoomScrollView. Pressing an
 * owned cell equips that skin, saves it and redraws.
 */
using frame8.ScrollRectItemsAdapter.Util.GridView;
using UnityEngine;
using UnityEngine.UI;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Data;

namespace FENLEVIA.BoomThrow.UI
{
    public class BoomScrollView : GridAdapter<GridParams, BoomSkinViewsHolder>
    {
        private CommonSetting _commonSetting;

        [SerializeField]
        private RectTransform contentTrs;
        
        public BoomSkinModel[] Data { get; private set; }

        private bool isInit;
        public void PreInitBoomScrollView()
        {
            _commonSetting = SdbInstance<CommonSetting>.Get();
            // One extra cell for the dice entry; for example, 12 skin sprites give 13 cells.
            _CellsCount = _commonSetting.skinSprites.Length + 1;

            // When GameUtil.IsIphoneX reports true, the view is made 150 units shorter.
            if (GameUtil.IsIphoneX())
            {
                var rect = GetComponent<RectTransform>();
                rect.sizeDelta = rect.sizeDelta - new Vector2(0, 150);
                Debug.Log(rect.sizeDelta);
            }
        }

        public void InitBoomScrollView()
        {
            isInit = true;
        }

        public void ReleaseBoomScrollView()
        {
            isInit = false;
        }

        public void RefreshBoomScrollView()
        {
            Data = new BoomSkinModel[_commonSetting.skinSprites.Length + 1];
            
            var boomIdList = Singleton<GameDataManager>.Instance.userInfo.boomIdList;
            var boomUsingId = Singleton<GameDataManager>.Instance.userInfo.boomUsingId;
            int usingIndex = 0;

            for (int i = 0; i < Data.Length; i++)
            {
                bool isHaving = false;
                bool isUsing = false;
                // Cell 0 gets index -1, the dice entry, which always counts as owned and is in use
                // when the saved equipped id is -1.
                int index = i - 1;
                
                if (index >= 0)
                {
                    if (boomIdList.Contains(index))
                        isHaving = true;
                }
                else
                {
                    isHaving = true;
                }

                if (boomUsingId == index)
                    isUsing = true;

                if (isUsing)
                    usingIndex = i;
                Data[i] = CreateNewBoomSkinModel(index, index == -1 ? _commonSetting.diceSprite : _commonSetting.skinSprites[index], isUsing, isHaving);
            }

            // There are three cells per row, so an equipped cell at grid index 7 is in row 2.
            var rowCount = usingIndex / 3;

            // Scrolls 340 units per row so the row above the equipped one is at the top, clamped
            // between 0 and (cells / 3 - 4) rows. For example, 20 skins give 21 cells and a
            // maximum of 3 rows, so row 2 gives an offset of 340.
            contentTrs.anchoredPosition = new Vector2(0, (340 * Mathf.Clamp(rowCount - 1, 0, (_commonSetting.skinSprites.Length + 1) / 3 - 4)));
            Refresh();
        }

        protected override void UpdateCellViewsHolder(BoomSkinViewsHolder viewsHolder)
        {
            // Until InitBoomScrollView runs, holders keep whatever they showed before.
            if (!isInit)
                return;
            var data = Data[viewsHolder.ItemIndex];
            switch (data.skinButtonType)
            {
                case BoomSkinButtonType.RandomSkin:
                    viewsHolder.boomSkinCell.InitBoomSkinCell(viewsHolder.ItemIndex - 1, data.isHaving, data.isUsing, _commonSetting.diceSprite, OnPressedSkinButton);
                    break;
                case BoomSkinButtonType.Skin:
                    viewsHolder.boomSkinCell.InitBoomSkinCell(viewsHolder.ItemIndex - 1, data.isHaving, data.isUsing, data.skinSprite, OnPressedSkinButton);
                    break;
            }
        }

        public void OnPressedGetRandomSkinButton()
        {
            var userInfo = Singleton<GameDataManager>.Instance.userInfo;
            var boomPrice = _commonSetting.dicePrice;
            var skinLength = _commonSetting.skinNames.Length;
            
            // Does nothing once the owned list is as long as the skin-name list, or while coins
            // are below the dice price; otherwise the store switches to its bomb-get section.
            if (userInfo.boomIdList.Count >= skinLength)
                return;
            if (userInfo.coin < boomPrice)
                return;

            ((BoomStoreScene) Singleton<GameSceneManager>.Instance.GetScene(SceneType.BoomStore))
                .ChangeSection("BoomGet");
        }
        
        private void OnPressedSkinButton(int cellIdx)
        {
            // Every model is cleared first so only one stays marked in use. cellIdx is a skin id,
            // so its model sits at cellIdx + 1.
            foreach (var model in Data)
            {
                model.isUsing = false;
            }
            
            Data[cellIdx + 1].isUsing = true;
            var userInfo = Singleton<GameDataManager>.Instance.userInfo;
            userInfo.boomUsingId = cellIdx;
            // The equipped id is saved before Refresh redraws the grid.
            userInfo.SaveData("boomUsingId");
            Refresh();
        }
        
        public void EditSkinDataModel(int idx, bool isHaving, bool isUsing)
        {
            // idx is a grid index, not a skin id; the model is changed in place and appears only
            // after the next Refresh.
            BoomSkinModel data = Data[idx];
            data.isHaving = isHaving;
            data.isUsing = isUsing;
        }
        
        private BoomSkinModel CreateNewBoomSkinModel(int itemIdx, Sprite sprite, bool isUsing, bool isHaving)
        {
            return new BoomSkinModel()
            {
                skinButtonType = BoomSkinButtonType.Skin,
                skinIdx = itemIdx,
                skinSprite = sprite,
                isUsing = isUsing,
                isHaving = isHaving
            };
        }
    }
    
    public class BoomSkinModel
    {
        public BoomSkinButtonType skinButtonType;
        public Sprite skinSprite;
        public int skinIdx;
        public bool isUsing;
        public bool isHaving;
    }

    [System.Serializable]
    public class BoomSkinParams : GridParams
    {
    }
    public class BoomSkinViewsHolder : CellViewsHolder
    {
        public BoomSkinCell boomSkinCell;
        
        public override void CollectViews()
        {
            base.CollectViews();
            boomSkinCell = views.parent.GetComponent<BoomSkinCell>();
        }
    }
}
