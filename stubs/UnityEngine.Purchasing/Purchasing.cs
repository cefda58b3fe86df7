// Stand-in for the engine's in-app purchasing add-on (UnityEngine.Purchasing): Initialize answers on a later
// frame with the builder's products, priced from catalog.json beside the program (UnityEngine.Purchasing/catalog.json
// under AppContext.BaseDirectory). Every purchase answers half a second later, unpaid (OnPurchaseFailed) unless
// test code sets StandardPurchasingModule.TestPaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Stubs.Services;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        public string For(string store) { return byStore.TryGetValue(store, out var id) ? id : null; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }

        public ProductMetadata(string priceString, decimal price, string currency)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currency;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // Always true in this stub; in the engine the store sets this per product, and
            // products it cannot sell come back unavailable.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] products) { all = products; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        // Test hook: when true, purchases are paid and answer ProcessPurchase. Cleared on EngineHost.OnReset.
        public static bool TestPaid;

        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        static StandardPurchasingModule() { EngineHost.OnReset += () => TestPaid = false; }

        public static StandardPurchasingModule Instance() { return instance; }

        internal string StoreName
        {
            get
            {
                var p = Application.platform;
                // Application.platform is fixed at Android in these stubs, so the GooglePlay ids
                // are always the ones used.
                return p == RuntimePlatform.IPhonePlayer || p == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
            }
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly StandardPurchasingModule module;
        internal readonly List<(string id, ProductType type, IDs ids)> products = new List<(string, ProductType, IDs)>();

        ConfigurationBuilder(StandardPurchasingModule module) { this.module = module; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(module); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add((id, type, storeIDs));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = builder.module.StoreName;
            var definitions = builder.products
                .Select(p => new ProductDefinition(p.id, p.ids?.For(store) ?? p.id, p.type)).ToArray();
            LaterFrames.Run(() =>
            {
                var catalog = Path.Combine(AppContext.BaseDirectory, "UnityEngine.Purchasing", "catalog.json");
                if (!File.Exists(catalog))
                {
                    Debug.LogError("Purchasing stand-in: no catalog at " + catalog);
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                    return;
                }
                if (definitions.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var json = JObject.Parse(File.ReadAllText(catalog));
                var currency = (string)json["currency"];
                var symbol = (string)json["currencySymbol"];
                var prices = (JObject)json["prices"];
                var products = definitions.Select(d =>
                {
                    var price = (decimal)(prices[d.id] ?? json["defaultPrice"]);
                    var text = symbol + price.ToString("0.00", CultureInfo.InvariantCulture);
                    return new Product(d, new ProductMetadata(text, price, currency));
                }).ToArray();
                var controller = new StoreController(listener, new ProductCollection(products));
                listener.OnInitialized(controller, controller);
            });
        }
    }

    class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        int transactions;
        public ProductCollection products { get; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            LaterFrames.Run(() =>
            {
                if (!StandardPurchasingModule.TestPaid)
                {
                    // Every unpaid purchase reports UserCancelled in this stub; the engine reports
                    // whatever reason the store gives.
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                // Engine receipts also carry a Payload with the store's own receipt data; this one
                // has only Store and a TransactionID, counted per controller from 1.
                product.receipt = new JObject { ["Store"] = "TestStore", ["TransactionID"] = "test-" + ++transactions }.ToString(Newtonsoft.Json.Formatting.None);
                // The returned result is ignored in this stub. In the engine, Pending keeps the
                // transaction open until ConfirmPendingPurchase is called, and it is delivered
                // again at the next initialization.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }, 30);
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T ext ? ext : default; }

        // Nothing was ever paid, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback) { LaterFrames.Run(() => callback(false)); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Receipt validation is not called by the game; no receipt here is genuine, so none would validate.
    public class IAPSecurityException : Exception { }
}
