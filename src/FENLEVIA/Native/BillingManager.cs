/*
 * Wraps Unity IAP for the consumable and non-consumable product IDs set in the Inspector.
 * InitBillingManager lowercases them, registers each under the same ID for the App Store and
 * Google Play, and starts asynchronous initialization. OnInitialized stores the controller and
 * extension provider, and IsInitialized checks both, so queries and purchases return a fallback or
 * do nothing until that callback has run. A purchase shows the loading popup, and ProcessPurchase
 * or OnPurchaseFailed hides it. ProcessPurchase passes matching IDs to BillingListener, which
 * raises the game's reward callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace FENLEVIA.Native
{
    using FENLEVIA.Util;
    using FENLEVIA.BoomThrow.Native;
    using FENLEVIA.BoomThrow.UI;


    public class BillingManager : Singleton<BillingManager>, IStoreListener
    {
        public BillingListener billingListener;

        /// <summary>
        /// Fallback returned by GetPriceByIdentifier when the store is not ready, the product is
        /// unknown or its price string is empty.
        /// </summary>
        string unloadText = "unknown";

        public string[] consumableProductsID;
        public string[] nonConsumableProductsID;

        /// <summary>
        /// Static, so the initialized state is shared by every instance of this component and
        /// outlives any one of them.
        /// </summary>
        private static IStoreController storeController;
        private static IExtensionProvider extensionProvider; //appl/gp

        public void InitBillingManager()
        {
            // Skips a second setup once the store is ready; after a failed attempt the fields stay
            // null, so a later call retries.
            if (IsInitialized())
                return;

            // IDs are lowercased in place, so ProcessPurchase comparisons and keyword searches
            // work on lowercase strings, and keywords should be lowercase too.
            for (int i = 0; i < consumableProductsID.Length; i++)
            {
                consumableProductsID[i] = consumableProductsID[i].ToLower();
            }

            for (int i = 0; i < nonConsumableProductsID.Length; i++)
            {
                nonConsumableProductsID[i] = nonConsumableProductsID[i].ToLower();
            }

            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            InitProducts(builder, ProductType.Consumable, consumableProductsID);
            InitProducts(builder, ProductType.NonConsumable, nonConsumableProductsID);

            // Returns before the store is ready; OnInitialized or OnInitializeFailed is called
            // later.
            UnityPurchasing.Initialize(this, builder);
        }

        public string GetPriceByIdentifier(ProductType productType, string id)
        {
            if (!IsInitialized())
            {
                return unloadText;
            }

            Product p = storeController.products.WithID(id);
            if (p == null)
            {
                return unloadText;
            }

            if (p.metadata.localizedPriceString != string.Empty)
            {
                return p.metadata.localizedPriceString;
            }

            return unloadText;
        }

        /// <summary>
        /// pt plays no part in the purchase. The product must be known to the store, and
        /// BuyProductID also requires it to be available for purchase.
        /// </summary>
        public void BuyItem(string id, ProductType pt)
        {
            if (!IsInitialized())
            {
                return;
            }

            var product = storeController.products.WithID(id);
            if (product == null)
            {
                return;
            }

            BuyProductID(id);
        }

        public void RestorePurchase()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restoring is started only on iOS and macOS; other platforms just log the attempt.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                PopupManager.Instance.ShowLoadingPopup();

                var apple = extensionProvider.GetExtension<IAppleExtensions>();
                
                // The loading popup is hidden when Apple reports the restore finished, whatever
                // the result; restored items arrive through ProcessPurchase.
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                    PopupManager.Instance.HideLoadingPopup();
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Case-sensitive substring search over the configured IDs, so "coin" returns every
        /// consumable ID containing it. An unsupported type yields null, no match yields an empty
        /// array, and store initialization is not needed.
        /// </summary>
        public string[] GetProductIdsByKeywords(ProductType pt, string keyWord)
        {
            string[] ret;
            switch(pt)
            {
                case ProductType.Consumable:
                    ret = consumableProductsID;
                    break;
                case ProductType.NonConsumable:
                    ret = nonConsumableProductsID;
                    break;
                default:
                    ret = null;
                    break;
            }

            if (ret == null)
            {
                return null;
            }

            List<string> retList = new List<string>();

            for (int i = 0; i < ret.Length; i++)
            {
                if(ret[i].IndexOf(keyWord) >= 0)
                {
                    retList.Add(ret[i]);
                }
            }

            return retList.ToArray();            
        }

        /// <summary>
        /// Prices come back in the order of the matching IDs, but IDs unknown to the store are
        /// skipped, so positions can shift; empty price strings are kept.
        /// </summary>
        public string[] GetPriceByKeyword(ProductType productType, string keyWord)
        {
            if (!IsInitialized())
            {
                return null;
            }
            List<string> priceStr = new List<string>();

            string[] ret = GetProductIdsByKeywords(productType, keyWord);
            if (ret == null)
            {
                return null;
            }

            for (int i = 0; i < ret.Length; i++)
            {
                Product p = storeController.products.WithID(ret[i]);
                if (p != null)
                {
                    priceStr.Add(p.metadata.localizedPriceString);
                }
            }

            return priceStr.ToArray();
        }

        public void OnInitialized(IStoreController sc, IExtensionProvider ep)
        {
            Debug.Log("OnInitialized : PASS");

            // From here on IsInitialized returns true.
            storeController = sc;
            extensionProvider = ep;            
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Hides the loading popup, then notifies billingListener once for each configured entry
        /// equal to the purchased ID, checking consumables before non-consumables. Returning
        /// Complete tells Unity IAP the purchase is finished and needs no later confirmation.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PopupManager.Instance.HideLoadingPopup();

            string _id = args.purchasedProduct.definition.id;

            for (int i = 0; i < consumableProductsID.Length; i++)
            {
                if (consumableProductsID[i] == _id)
                {
                    billingListener.OnBuyed(ProductType.Consumable, _id);
                }
            }

            for (int i = 0; i < nonConsumableProductsID.Length; i++)
            {
                if (nonConsumableProductsID[i] == _id)
                {
                    billingListener.OnBuyed(ProductType.NonConsumable, _id);
                }
            }

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));

            // Closes the popup opened by BuyProductID, so a cancelled or failed purchase does not
            // leave the screen blocked.
            PopupManager.Instance.HideLoadingPopup();
        }

        private bool IsInitialized()
        {
            // Both fields are set together in OnInitialized.
            return storeController != null && extensionProvider != null;
        }

        private void InitProducts(ConfigurationBuilder builder, ProductType productType,
            string[] productIDs)
        {
            for (int i = 0; i < productIDs.Length; i++)
            {
                string productID = productIDs[i];

                // The same ID serves as the store-specific ID on both the Apple App Store and
                // Google Play.
                builder.AddProduct(productID, productType, new IDs()
                {
                    {
                        productID, AppleAppStore.Name
                    },
                    {
                        productID, GooglePlay.Name
                    }
                });
            }
        }

        /// <summary>
        /// Returns the configured ID array for the type, or null for any other type.
        /// </summary>
        private string[] GetProductIdsByType(ProductType pt)
        {
            switch (pt)
            {
                case ProductType.Consumable:
                    return consumableProductsID;
                case ProductType.NonConsumable:
                    return nonConsumableProductsID;
                default:
                    break;
            }

            return null;
        }

        private void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            Debug.Log("ProductID: " + productId);

            try
            {
                if (IsInitialized())
                {
                    Debug.Log("HIHI");
                    // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                    Product product = storeController.products.WithID(productId);
                    Debug.Log("HIHI2");
                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    // asynchronously.
                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                        // The popup stays up until ProcessPurchase or OnPurchaseFailed hides it.
                        PopupManager.Instance.ShowLoadingPopup();
                        // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                        storeController.InitiatePurchase(product);
                    }
                    else
                    {
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                else
                {
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
            catch (System.Exception e)
            {
                // Any exception while looking up or starting the purchase hides the popup, in case
                // it was already shown.
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
                PopupManager.Instance.HideLoadingPopup();
            }
        }
    }
}
