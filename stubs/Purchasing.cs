// Stand-in for Unity's in-app purchasing (UnityEngine.Purchasing). No app store: the products are
// the configured ones, and a purchase answers unpaid unless a test's own call sets StorePays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        /// <summary>
        /// The modules are ignored here; the builder only collects the products added to it.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            var definition = new ProductDefinition { id = id, storeSpecificId = id };
            products.all.Add(new Product { definition = definition, availableToPurchase = true });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Whether the store takes payment; only a test's own call may set it.</summary>
        public static bool StorePays { get; set; }
        /// <summary>How often the store was initialised.</summary>
        public static int Initializations { get; private set; }
        /// <summary>How often purchases were restored.</summary>
        public static int Restorations { get; private set; }

        /// <summary>
        /// Unlike Unity, which initialises asynchronously and calls the listener later, this stub
        /// calls OnInitialized before returning, with one object as controller and extension
        /// provider and every product available to purchase.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Initializations++;
            var store = new Store { listener = listener, products = builder.products };
            listener.OnInitialized(store, store);
        }

        internal static void Reset()
        {
            StorePays = false;
            Initializations = 0;
            Restorations = 0;
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                // The answer comes at once: ProcessPurchase when StorePays is set, otherwise
                // OnPurchaseFailed with PaymentDeclined; ProcessPurchase's result is ignored here.
                if (StorePays) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            /// <summary>
            /// Any extension is this object, so asking for one other than IAppleExtensions throws
            /// an InvalidCastException here.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension { return (T)(IStoreExtension)this; }

            /// <summary>Nothing was bought, so there is nothing to restore.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Restorations++;
                callback(true);
            }
        }
    }
}
