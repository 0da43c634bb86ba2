// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store: a plain billing stand-in written from what the game's scripts call. It answers unpaid: every purchase is declined unless a test sets StandardPurchasingModule.PayForTests.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition;
        /// <summary>
        /// Always true here; Unity IAP sets it from the store's product data.
        /// </summary>
        public bool availableToPurchase = true;

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        public List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        // Only a test sets this; while false every purchase is declined.
        public static bool PayForTests;

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        public List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Completes at once, inside this call, and cannot fail; Unity IAP initializes
        /// asynchronously and may call OnInitializeFailed.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController store = new StoreController(listener);
            foreach (ProductDefinition definition in builder.products)
                store.products.all.Add(new Product(definition));
            listener.OnInitialized(store, store);
        }
    }

    class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        IStoreListener listener;
        ProductCollection collection = new ProductCollection();

        public StoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        /// <summary>
        /// Answers before returning and ignores what ProcessPurchase returns; the real store
        /// answers later and keeps a Pending purchase open.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (StandardPurchasingModule.PayForTests)
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        /// <summary>
        /// Succeeds at once and replays nothing, where Apple restores call ProcessPurchase for each
        /// restored purchase first.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
