// Stand-in for Plugin.InAppBilling's data types (the app store): products, purchases and the
// purchase error the app's catch blocks read.
using System;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseState
    {
        Unknown,
        Purchased
    }

    public enum PurchaseError
    {
        /// <summary>The store took no payment: what every purchase on this phone ends in.</summary>
        UserCancelled,

        /// <summary>A product id that is null or empty.</summary>
        ItemUnavailable
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        /// <summary>The store's order id.</summary>
        public string Id { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message)
            : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    /// <summary>
    /// Checks a purchase's signed data with the store or the backend. The phone stand-in registers
    /// the implementation with DependencyService; the app awaits it after each purchase.
    /// </summary>
    public interface IInAppBillingVerifyPurchase
    {
        System.Threading.Tasks.Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }
}
