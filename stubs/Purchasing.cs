// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that starts on a later frame with the
// builder's products (title from the id, price 0) and answers every purchase unpaid. Only a test's own call
// (ApprovePurchases, internal to this assembly and the tests) makes it approve.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Purchasing {
    /// <summary>
    /// Initialize hands the listener a single Store, serving as both controller and extension
    /// provider, one frame later through Player.Later, and purchases and restores are answered a
    /// frame later the same way. Unlike Unity IAP, which reads titles, descriptions and prices from
    /// the store, every product here reports its id as title and description and a price of 0.
    /// RestoreTransactions always reports false.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public class ProductDefinition {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection {
        internal ProductCollection(Product[] products) { all = products; }
        public Product[] all { get; private set; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            decimal price = 0;
            products.Add(new Product {
                definition = new ProductDefinition { id = id, storeSpecificId = id, type = type },
                metadata = new ProductMetadata { localizedTitle = id, localizedDescription = id, localizedPrice = price, localizedPriceString = price.ToString("C") },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing {
        /// Set by a test alone: purchases are then approved instead of answered unpaid.
        internal static bool ApprovePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new Store(listener, builder.products.ToArray());
            Player.Later(1, () => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions {
            readonly IStoreListener listener;

            internal Store(IStoreListener listener, Product[] products) {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product) {
                Player.Later(1, () => {
                    if (ApprovePurchases) listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

            // Nothing was ever bought from this store, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback) { Player.Later(1, () => callback(false)); }
        }
    }
}
