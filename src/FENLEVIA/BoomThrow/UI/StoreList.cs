/*
 * Builds and maintains the store's vertical list of product cells. PreInitStoreList asks billing
 * for product ids by keyword and creates a remove-ad cell, unless ads are already removed, plus
 * one cell per coin product. It stacks the cells downward, places the iOS restore button and
 * subscribes to purchase callbacks. InitStoreList runs on each store showing; it starts billing
 * and fills in prices until one load succeeds. Buying ad removal re-lays out the list without that
 * cell, and buying coins credits the wallet and animates the top bar.
 */
using System.Collections;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.Purchasing;
using I2.Loc;

namespace FENLEVIA.BoomThrow.UI
{
    public class StoreList : MonoBehaviour
    {
        [SerializeField] private StoreCell _storeCellPrefab;
        [SerializeField] private StoreFreeCoinButton _storeFreeCoin;

        /// <summary>
        /// Vertical step between rows.
        /// </summary>
        [SerializeField] private float _eachSizeY;

        [SerializeField] private RectTransform _iosRestoreButton;
        
        /// <summary>
        /// Y of the next free row; each placement lowers it by _eachSizeY, and the restore button
        /// is placed relative to it.
        /// </summary>
        private float _spawnPosY;

        private bool _isRestoreButtonVisible;

        private string[] _coinProducts;
        private string[] _removeAdProduct;

        /// <summary>
        /// Keeps UpdateProducts from running before the cells exist.
        /// </summary>
        private bool _isPreInitDone;

        private StoreCell _removeAdCell;

        private StoreCell[] _coinCells;

        /// <summary>
        /// Set only after a load in which both price arrays were present, so a failed load is
        /// retried on the next InitStoreList.
        /// </summary>
        private bool _isLoadAllProduct;

        private Coroutine _delayChangeRoutine;
        
        public void PreInitStoreList()
        {
            _isRestoreButtonVisible = Application.platform == RuntimePlatform.IPhonePlayer ? true : false;
            
            _coinProducts = Singleton<BillingManager>.Instance.GetProductIdsByKeywords(ProductType.Consumable, "coin");
            _removeAdProduct = Singleton<BillingManager>.Instance.GetProductIdsByKeywords(ProductType.NonConsumable, "remove");

            _isLoadAllProduct = false;
            
            var isRemovedAd = Singleton<GameDataManager>.Instance.userInfo.isRemovedAd;

            _storeFreeCoin.PreInitStoreFreeButton();

            if (!isRemovedAd)
            {
                // Uses the first id that matches "remove", so at least one must exist while ads
                // are not removed; the empty price makes the cell show "unknown".
                _removeAdCell = CreateStoreCell(StoreCellType.AdRemove, ScriptLocalization.removeAdTitle, string.Empty, _removeAdProduct[0]);
            }

            // Coin amounts are indexed in the same order as _coinProducts, so this table needs at
            // least as many entries.
            var coinConut = SdbInstance<CommonSetting>.Get().coins;
            
            _coinCells = new StoreCell[_coinProducts.Length];
            for (int i = 0; i < _coinProducts.Length; i++)
            {
                var coinIconText = ScriptLocalization.coin.Replace("XX", coinConut[i].ToString());
                
                _coinCells[i] = CreateStoreCell(StoreCellType.Coin, coinIconText, string.Empty, _coinProducts[i]);
            }
            
            _iosRestoreButton.gameObject.SetActive(_isRestoreButtonVisible);
            if (_isRestoreButtonVisible)
                _iosRestoreButton.anchoredPosition = new Vector2(0f, _spawnPosY + 50f);

            _isPreInitDone = true;
            
            Singleton<BillingManager>.Instance.billingListener.OnBuyedCoin += OnBuyedCoin;
            Singleton<BillingManager>.Instance.billingListener.OnBuyedRemoveAd += OnBuyedRemoveAd;
        }

        private StoreCell CreateStoreCell(StoreCellType storeCellType, string productName, string price, string productId = null)
        {
            // Parents the cell under this list without keeping its world position, so the
            // anchoredPosition below is relative to the list.
            StoreCell storeCell = Instantiate(_storeCellPrefab, transform, false);
            storeCell.PreInitShopCell(storeCellType, productName, price, productId);
            storeCell.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, _spawnPosY);

            _spawnPosY -= _eachSizeY;

            return storeCell;
        }

        public void InitStoreList()
        {
            Singleton<BillingManager>.Instance.InitBillingManager();

            if (!_isLoadAllProduct)
            {
                LoadProducts();
            }
        }

        private void LoadProducts()
        {
            // Prices are looked up by "remove_ad", while the ids above were looked up by "remove".
            var removeAdPrices = Singleton<BillingManager>.Instance.GetPriceByKeyword(ProductType.NonConsumable, "remove_ad");
            var coinPrices = Singleton<BillingManager>.Instance.GetPriceByKeyword(ProductType.Consumable, "coin");

            // If either lookup returns null, the cells keep showing "unknown" and the flag stays
            // false.
            if (removeAdPrices == null || coinPrices == null)
            {
                _isLoadAllProduct = false;
                return;
            }

            if (_removeAdCell != null)
            {
                // An empty remove-ad array leaves that cell unbuyable but still counts as a
                // finished load.
                if (removeAdPrices.Length > 0)
                {
                    _removeAdCell.SetPrice(removeAdPrices[0]);
                }
            }

            for (int i = 0; i < _coinProducts.Length; i++)
            {
                // Prices are matched to cells by index, in the same order as _coinProducts.
                _coinCells[i].SetPrice(coinPrices[i]);
            }

            _isLoadAllProduct = true;
        }

        private void UpdateProducts()
        {
            if (!_isPreInitDone)
            {
                return;
            }
            
            var isRemovedAd = Singleton<GameDataManager>.Instance.userInfo.isRemovedAd;

            // Restarts from the top and re-places every remaining cell, so after the remove-ad
            // cell is destroyed the coin rows move up by one step.
            _spawnPosY = 0f;
            
            if (_removeAdCell != null)
            {
                if (!isRemovedAd)
                {
                    SetPositionCell(_removeAdCell);
                }
                else
                {
                    DestroyObject(_removeAdCell.gameObject);
                    // Clearing the reference keeps later layouts from touching the destroyed cell.
                    _removeAdCell = null;
                }
            }

            if (_coinCells != null)
            {
                for (int i = 0; i < _coinProducts.Length; i++)
                {
                    SetPositionCell(_coinCells[i]);
                }
            }
        
            if (_isRestoreButtonVisible)
                _iosRestoreButton.anchoredPosition = new Vector2(0f, _spawnPosY + 50f);
        }

        private void SetPositionCell(StoreCell cell)
        {
            cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, _spawnPosY);
            _spawnPosY -= _eachSizeY;
        }

        public void OnPressedRestroeButton()
        {
            Singleton<BillingManager>.Instance.RestorePurchase();
        }

        public void OnBuyedRemoveAd()
        {
            Debug.Log("[DEV] On Buyed RemoveAD!!, " +  Singleton<GameDataManager>.Instance.userInfo.isRemovedAd);
            // Returns early if ads are already removed, so a repeated purchase or restore callback
            // neither saves again nor re-lays out the list.
            if (Singleton<GameDataManager>.Instance.userInfo.isRemovedAd)
                return;
            
            Singleton<GameDataManager>.Instance.userInfo.isRemovedAd = true;
            // Hides the banner at once, without waiting for a scene change.
            Singleton<AdManager>.Instance.ShowBanner(false, 0f);
            Singleton<GameDataManager>.Instance.userInfo.SaveData("isRemovedAd");

            UpdateProducts();
        }
        
        private void OnBuyedCoin(int idx)
        {
            // The top bar is animated to the total before the wallet changes; for example, 100
            // coins plus a pack of 500 animates to 600, and then 600 is stored and saved.
            var curCoin = Singleton<GameDataManager>.Instance.userInfo.coin;
            var addCoin = SdbInstance<CommonSetting>.Get().coins[idx];
            
            Debug.Log("CUR COIN : " + curCoin + ", ADD COIN : " + addCoin);
            Singleton<CommonTopbar>.Instance.ChangeGoodsValue(GoodsType.Coin, curCoin + addCoin, GoodsChangeType.OncePunchScale, 0.4f);

            Singleton<GameDataManager>.Instance.userInfo.coin += addCoin;
            Singleton<GameDataManager>.Instance.userInfo.SaveData("coin");
        }

        private IEnumerator DelayChangeValue(int coinVal, float delay)
        {
            float curTime = 0f;
                
            // Counts scaled frame time until delay seconds have passed, then sets the top-bar coin
            // value.
            while (curTime < delay)
            {
                curTime += Time.deltaTime;
                yield return null;
            }
            
            Singleton<CommonTopbar>.Instance.ChangeGoodsValue(GoodsType.Coin, coinVal, GoodsChangeType.OncePunchScale, 0.4f);
        }
        
        protected Coroutine RestartCo(Coroutine stopCo, IEnumerator startCo)
        {
            // Stops the given coroutine and returns the handle of the new one; the caller must
            // store that result, because setting stopCo to null only clears the local copy. A null
            // startCo just stops the old coroutine.
            if (stopCo != null)
            {
                StopCoroutine(stopCo);
                stopCo = null;
            }

            return startCo != null ? StartCoroutine(startCo) : null;
        }
    }
}
