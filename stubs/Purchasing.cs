/*
 * Stand-in for Unity IAP (UnityEngine.Purchasing, .Security and the generated GooglePlayTangle /
 * AppleTangle): there is no store, so initialisation fails (PurchasingUnavailable) and nothing is
 * sold; a receipt never validates (no store keys), so a purchase handed to ProcessPurchase grants
 * nothing.
 */
using System;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata { public string localizedPriceString { get; } }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; }
    }

    public abstract class ProductCollection { public abstract Product WithID(string id); }

    public class PurchaseEventArgs { public Product purchasedProduct { get; } }

    public interface IStoreController { ProductCollection products { get; } }
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();
        /// <summary>
        /// Products are dropped here; Unity's builder records them for the store to load.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type) => this;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The failure arrives at once, inside this call, whereas Unity IAP reports initialisation
        /// later, asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception { }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        // No store keys here, so no receipt is genuine.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) => throw new IAPSecurityException();
    }

    /// <summary>
    /// Both give no bytes here; Unity's generated classes return the app's store key data.
    /// </summary>
    public class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
    public class AppleTangle { public static byte[] Data() => new byte[0]; }
}
