// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the products the game adds and
// declines every purchase; only a test may make the next one paid (StandardPurchasingModule.PayNext).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IExtensionProvider { }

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product gets the same price string here. Unity IAP reports the store's localized
        /// price for each product.
        /// </summary>
        public string localizedPriceString => "$0.99";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// This is always true here. Unity IAP reports whether the store actually offers the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        public Product WithID(string id) => id != null && byId.TryGetValue(id, out var product) ? product : null;
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        /// <summary>For tests only: the next purchase is paid (ProcessPurchase) instead of declined.</summary>
        public static bool PayNext { get; set; }

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        /// <summary>
        /// The module argument is ignored, and each call returns a new builder with an empty
        /// product list.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public void AddProduct(string id, ProductType type)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            var definition = new ProductDefinition { id = id, storeSpecificId = id };
            products.byId[id] = new Product { definition = definition };
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialisation always succeeds here, so OnInitializeFailed is never called. A real
            // store can fail to initialise.
            var store = new Store(listener, builder.products);
            Console.WriteLine("billing: initialised with " + builder.products.byId.Count + " products");
            // The store answers on the main loop's next frame, as a store's answer comes later.
            Battlehub.Dispatcher.Dispatcher.Invoke(() => listener.OnInitialized(store, store));
        }

        private sealed class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;
            private int _transactions;

            public Store(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (StandardPurchasingModule.PayNext)
                {
                    StandardPurchasingModule.PayNext = false;
                    product.transactionID = "StandIn-" + ++_transactions;
                    Console.WriteLine("billing: " + product.definition.id + " paid");
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Console.WriteLine("billing: " + product.definition.id + " declined");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
