// Stands in for Unity IAP (UnityEngine.Purchasing): a store that takes no payment, so every purchase fails unless a test grants it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly HashSet<string> productIds = new HashSet<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            productIds.Add(id);
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>Unity IAP's receipt: {"Store","TransactionID","Payload"}; a Google Payload is {"json","signature"}.</summary>
        public string receipt { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Initialises at once with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreStandIn(listener, builder.productIds), null);
        }
    }

    /// <summary>The store: bills nothing, so a purchase fails as declined unless a test sets grantPurchases.</summary>
    public class StoreStandIn : IStoreController
    {
        public static bool grantPurchases;

        readonly IStoreListener listener;
        readonly HashSet<string> productIds;

        internal StoreStandIn(IStoreListener listener, HashSet<string> productIds)
        {
            this.listener = listener;
            this.productIds = productIds;
        }

        public void InitiatePurchase(string productId)
        {
            var product = new Product { definition = new ProductDefinition { id = productId } };
            if (!productIds.Contains(productId)) {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!grantPurchases) {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            string json = new JsonObject {
                ["orderId"] = "GPA." + token.Substring(0, 16), ["productId"] = productId,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["purchaseState"] = 0, ["purchaseToken"] = token
            }.ToJsonString();
            string payload = new JsonObject { ["json"] = json, ["signature"] = "" }.ToJsonString();
            product.receipt = new JsonObject { ["Store"] = "GooglePlay", ["TransactionID"] = token, ["Payload"] = payload }.ToJsonString();
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}
