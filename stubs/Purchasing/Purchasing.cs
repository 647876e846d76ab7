// Stand-in for Unity IAP over Google Play billing: a store account that declines payment unless test code sets UnityPurchasing.Paid.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }
    public enum InitializationFailureReason { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    public sealed class ProductDefinition
    {
        public string id { get; internal set; }
        internal ProductType type;
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase => true;
        /// <summary>The store account's receipt for this product; none while unpaid.</summary>
        public string receipt => UnityPurchasing.Paid && UnityPurchasing.receipts.TryGetValue(definition.id, out string r) ? r : null;
        public bool hasReceipt => receipt != null;
    }

    public sealed class ProductCollection
    {
        internal readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
        public Product WithID(string id) => byId.TryGetValue(id, out Product p) ? p : null;
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    /// <summary>Store-specific product ids, by store name.</summary>
    public sealed class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }
        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public sealed class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly Store store = new Store();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            store.products.byId[id] = new Product { definition = new ProductDefinition { id = id, type = type } };
            return this;
        }

        public T Configure<T>() => (T)(object)store;
    }

    public static class UnityPurchasing
    {
        /// <summary>Set by test code only: the account pays, so a purchase goes through with a receipt.</summary>
        public static bool Paid;

        // The store account's, outside the app (they survive a relaunch): issued token -> product id, product id -> owned receipt.
        static readonly ConcurrentDictionary<string, string> issued = new ConcurrentDictionary<string, string>();
        internal static readonly ConcurrentDictionary<string, string> receipts = new ConcurrentDictionary<string, string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            builder.store.listener = listener;
            listener.OnInitialized(builder.store, builder.store);
        }

        internal static bool Issued(string productId, string token) => token != null && issued.TryGetValue(token, out string id) && id == productId;

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static string Json(object value) => JsonSerializer.Serialize(value, options);

        /// <summary>A paid purchase: a new token, issued for the product, in a receipt of Google Play's shape.</summary>
        internal static void Buy(string productId)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            string data = Json(new { orderId = "GPA." + Guid.NewGuid(), packageName = Application.identifier, productId, purchaseToken = token });
            string payload = Json(new { json = data, signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(data))) });
            issued[token] = productId;
            receipts[productId] = Json(new { Store = "GooglePlay", TransactionID = token, Payload = payload });
        }
    }

    sealed class StoreDialog : MonoBehaviour { }

    /// <summary>The controller, its extensions and configuration: one view on the store account.</summary>
    sealed class Store : IStoreController, IExtensionProvider, IGooglePlayConfiguration, IAppleExtensions
    {
        internal IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        public void SetPublicKey(string key) { }
        public T GetExtension<T>() => (T)(object)this;
        // Owned receipts are already visible on every product.
        public void RestoreTransactions(Action<bool> callback) => callback(true);

        // The store's purchase dialog answers a second later, on the frame loop.
        public void InitiatePurchase(Product product)
        {
            var dialog = new GameObject("[StoreDialog]").AddComponent<StoreDialog>();
            dialog.StartCoroutine(Answer(product, dialog.gameObject));
        }

        IEnumerator Answer(Product product, GameObject dialog)
        {
            yield return new WaitForSecondsRealtime(1f);
            dialog.SetActive(false);
            ProductDefinition d = product.definition;
            if (!UnityPurchasing.Paid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); yield break; }
            if (d.type == ProductType.NonConsumable && product.hasReceipt) { listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction); yield break; }
            UnityPurchasing.Buy(d.id);
            if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Complete) ConfirmPendingPurchase(product);
        }

        // Completes the purchase: a consumable is used up, so its receipt goes.
        public void ConfirmPendingPurchase(Product product)
        {
            if (product.definition.type == ProductType.Consumable) UnityPurchasing.receipts.TryRemove(product.definition.id, out _);
        }
    }
}
