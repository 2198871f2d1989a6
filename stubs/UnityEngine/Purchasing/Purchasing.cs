// Stand-in for the Unity IAP store service (a billing service, not rebuilt). It answers unpaid:
// a purchase fails on a later frame. Only a test's own call to AnswerPaidForTests makes it answer
// paid. Answers come on later frames, never inside the call that asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IStoreConfiguration { }

    public interface IMicrosoftConfiguration : IStoreConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly StoreSettings settings = new StoreSettings();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)settings; }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store-specific IDs are dropped here, so every product is known only by its own
            // id, unlike Unity IAP, which maps each store's id.
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    class StoreSettings : IMicrosoftConfiguration, IGooglePlayConfiguration
    {
        public bool useMockBillingSystem { get; set; }
        public void SetPublicKey(string key) { }
    }

    public static class UnityPurchasing
    {
        static bool answerPaid;

        /// <summary>For tests only: makes the store answer the next purchases paid.</summary>
        public static void AnswerPaidForTests(bool paid) { answerPaid = paid; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            // Metadata is made from the product id with a zero price and a placeholder price
            // string, unlike Unity IAP, which fills it from the store.
            store.products = new ProductCollection
            {
                all = builder.products.Select(d => new Product
                {
                    definition = d,
                    availableToPurchase = true,
                    metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = d.id, isoCurrencyCode = "USD", localizedPrice = 0, localizedPriceString = "-" },
                }).ToArray(),
            };
            Host.Later(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                if (answerPaid)
                {
                    product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}";
                    Host.Later(() => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }));
                }
                else Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            /// <summary>
            /// Reports success on a later frame and replays no purchases, unlike the App Store,
            /// which sends restored purchases through ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { Host.Later(() => callback(true)); }
            /// <summary>
            /// The callback is kept nowhere, so deferred purchases are never reported, unlike Unity
            /// IAP.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public int purchaseState { get; }
        public string purchaseToken { get; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public string originalTransactionIdentifier { get; }
        public DateTime cancellationDate { get; }
        public int quantity { get; }
    }

    /// <summary>Holds no keys here, so it refuses every receipt.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) { throw new IAPSecurityException(); }
    }

    /// <summary>Stand-in for the store's generated, obfuscated key class: no key data here.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    /// <summary>Stand-in for the store's generated, obfuscated key class: no key data here.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
