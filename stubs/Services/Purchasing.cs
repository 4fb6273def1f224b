// Stand-in for the Unity IAP SDK (UnityEngine.Purchasing): an unpaid store that lists the configured products with no price and declines every purchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    // Store-specific ids of one product: store name -> id in that store.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        internal Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return byStore.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
        public string localizedTitle = "";
        public string localizedDescription = "";
        public string isoCurrencyCode = "";
        public decimal localizedPrice = 0m;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public bool hasReceipt = false;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id)
        {
            foreach (Product p in all)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            ProductDefinition def = new ProductDefinition();
            def.id = id;
            def.type = type;
            def.storeSpecificId = id;
            string googleId;
            if (storeIDs != null && storeIDs.byStore.TryGetValue(GooglePlay.Name, out googleId))
            {
                def.storeSpecificId = googleId;
            }
            products.RemoveAll(p => p.id == id);
            products.Add(def);
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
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

    public static class UnityPurchasing
    {
        // The controller handed to the listener of the last Initialize (its products, once initialized).
        public static IStoreController controller;

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            List<Product> list = new List<Product>();
            foreach (ProductDefinition def in builder.products)
            {
                Product p = new Product();
                p.definition = def;
                list.Add(p);
            }
            StandInStoreController storeController = new StandInStoreController(storeListener, list.ToArray());
            StandInExtensions extensions = new StandInExtensions();
            controller = storeController;
            Debug.Log("[Store] initializing " + list.Count + " products (no prices, no receipts)");

            PurchasingStandIn.NextFrame(() =>
            {
                Debug.Log("[Store] initialized");
                storeListener.OnInitialized(storeController, extensions);
            });
        }
    }

    internal class StandInStoreController : IStoreController
    {
        IStoreListener listener;
        ProductCollection collection = new ProductCollection();

        public StandInStoreController(IStoreListener storeListener, Product[] all)
        {
            listener = storeListener;
            collection.all = all;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.Log("[Store] purchase failed: unknown product");
                PurchasingStandIn.NextFrame(() => listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            Debug.Log("[Store] purchase declined: " + product.definition.id);
            PurchasingStandIn.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }
    }

    internal class StandInExtensions : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            object ext = null;
            if (typeof(T) == typeof(IAppleExtensions))
            {
                ext = new StandInAppleExtensions();
            }
            return (T)ext;
        }
    }

    internal class StandInAppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            // Nothing was ever bought here: the restore finishes with no products restored.
            Debug.Log("[Store] restore transactions: nothing to restore");
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    // Hidden helper: runs one store callback on the next frame, then removes its GameObject.
    internal class PurchasingStandIn : MonoBehaviour
    {
        public Action action;

        public static void NextFrame(Action a)
        {
            GameObject go = new GameObject("PurchasingStandIn");
            go.AddComponent<PurchasingStandIn>().action = a;
        }

        void Update()
        {
            Action a = action;
            action = null;
            Destroy(gameObject);
            if (a != null)
            {
                a();
            }
        }
    }
}
