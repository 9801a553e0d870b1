// Stand-in for Unity IAP (UnityEngine.Purchasing) and the app store behind it: it collects the
// products, hands the listener a controller at once, and answers every purchase as unpaid unless a
// test's own call approved purchases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
        internal string For(string store) { return byStore.TryGetValue(store, out string id) ? id : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs.For(GooglePlay.Name) ?? id;
            UnityPurchasing.localizedPrices.TryGetValue(id, out string price);
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeId },
                metadata = new ProductMetadata { localizedPriceString = price ?? string.Empty },
                availableToPurchase = true
            });
            return this;
        }
    }

    public class ProductDefinition { public string id, storeSpecificId; }
    public class ProductMetadata { public string localizedPriceString; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal List<Product> all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        /// <summary>The store's price strings by product id; empty unless a caller set them.</summary>
        public static Dictionary<string, string> localizedPrices = new Dictionary<string, string>();
        /// <summary>Every purchase request that reached the store, with its answer.</summary>
        public static List<string> requests = new List<string>();
        static bool approved;

        /// <summary>Only a test's own call may let the store approve purchases.</summary>
        public static void ApprovePurchasesForTest() { approved = true; }

        internal static void Reset()
        {
            approved = false;
            requests.Clear();
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Calls OnInitialized at once, inside Initialize, with every product on offer. Unity
            // IAP answers later, after the store replies, and purchases here are also answered
            // within InitiatePurchase.
            listener.OnInitialized(new Store { listener = listener, products = new ProductCollection { all = builder.products } }, new Store());
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }
            /// <summary>
            /// Gives null for every extension, IAppleExtensions included. Unity IAP returns the
            /// store's extension.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension { return default(T); }

            public void InitiatePurchase(Product product)
            {
                requests.Add(product.definition.storeSpecificId + (approved ? ": paid" : ": unpaid"));
                if (approved) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
