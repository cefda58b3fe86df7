/*
 * Shows one row of the store list for a purchasable product. StoreList calls PreInitShopCell once
 * to set the type, label, product id and icon, and later calls SetPrice when prices arrive. Until
 * then the price shows the text "unknown", which OnPressedBuyButton treats as a sign the product
 * cannot be bought yet. A purchase passes the stored id to the billing manager with the product
 * type that matches the cell type.
 */
using FENLEVIA;
using FENLEVIA.BoomThrow;
using FENLEVIA.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class StoreCell : MonoBehaviour
    {
        [SerializeField] private Image _cellIcon;
        [SerializeField] private Text _cellProductName;
        [SerializeField] private Text _cellPriceText;

        [SerializeField] private Sprite _removeIconSprite;
        [SerializeField] private Sprite _coinIconSprite;

        private string _cellProductId;

        private StoreCellType _myCellType;


        public void PreInitShopCell(StoreCellType cellType, string productName, string price, string productId)
        {
            _myCellType = cellType;
            _cellProductName.text = productName;
            _cellProductId = productId;
            // A null or empty price shows "unknown"; StoreList passes an empty string at creation,
            // so every new cell starts unbuyable.
            _cellPriceText.text = string.IsNullOrEmpty(price) ? "unknown" : price;
            
            switch (cellType)
            {
                case StoreCellType.AdRemove:
                    SetStoreCell(_removeIconSprite);
                    // The remove-ad icon keeps its sprite's pixel size, while coin icons are
                    // forced to 90 by 90.
                    _cellIcon.SetNativeSize();
                    break;
                case StoreCellType.Coin:
                    SetStoreCell(_coinIconSprite);
                    _cellIcon.rectTransform.sizeDelta = new Vector2(90f, 90f);
                    break;
                default:
                    // Other types log an error and keep whatever icon the prefab had.
                    Debug.LogError("It's not impl..:" + cellType);
                    break;
            }
        }


        private void SetStoreCell(Sprite iconSource)
        {
            _cellIcon.sprite = iconSource;
        }

        public void SetPrice(string price)
        {
            if (string.IsNullOrEmpty(price))
            {
                _cellPriceText.text = "unknown";
            }
            else
            {
                _cellPriceText.text = price;
            }
        }

        public void OnPressedBuyButton()
        {
            // Compares the displayed text, which only PreInitShopCell and SetPrice write, so a
            // missing price blocks the purchase.
            if (_cellPriceText.text == "unknown")
            {
                Debug.Log("This Price is unknown..!");
                return;
            }

            switch (_myCellType)
            {
                case StoreCellType.AdRemove:
                    // Ad removal is bought as non-consumable and coin packs as consumable; any
                    // other cell type does nothing here.
                    Singleton<BillingManager>.Instance.BuyItem(_cellProductId, ProductType.NonConsumable);
                    break;
                case StoreCellType.Coin:
                    Debug.Log("[DEV] Buy Coin!!:" + _cellProductId);
                    Singleton<BillingManager>.Instance.BuyItem(_cellProductId, ProductType.Consumable);
                    break;
            }
        }
    }
}
