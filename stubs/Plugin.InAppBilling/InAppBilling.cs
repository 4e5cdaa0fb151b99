// Stand-in for the app store (Plugin.InAppBilling): answers unpaid. It is supported and connects,
// describes whatever product ids it is asked about (name, description and a euro price made from
// the id), ends every purchase with InAppBillingPurchaseException(UserCancelled), and finds no
// earlier purchases. Only a test's own call to the internal GrantPurchasesForTests (visible to
// DorraNor.Tests alone) makes it sell and report a product.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;

        public static InAppBillingStandIn Current { get; } = new InAppBillingStandIn();
    }

    public sealed class InAppBillingStandIn
    {
        private static readonly object Gate = new object();

        // Purchases a test granted, by item type and product id. Empty unless a test filled it.
        private static readonly Dictionary<(ItemType, string), InAppBillingPurchase> Granted = new Dictionary<(ItemType, string), InAppBillingPurchase>();

        internal InAppBillingStandIn()
        {
        }

        /// <summary>
        /// Test-only: the store account has paid for these products of this item type. PurchaseAsync
        /// then returns a Purchased purchase for them and GetPurchasesAsync lists them, until
        /// consumed or cleared.
        /// </summary>
        internal static void GrantPurchasesForTests(ItemType itemType, params string[] productIds)
        {
            lock (Gate)
            {
                foreach (var productId in productIds.Where(id => !string.IsNullOrEmpty(id)))
                {
                    if (Granted.ContainsKey((itemType, productId)))
                        continue;
                    Granted[(itemType, productId)] = new InAppBillingPurchase
                    {
                        Id = "TEST." + Guid.NewGuid().ToString("N"),
                        ProductId = productId,
                        PurchaseToken = Guid.NewGuid().ToString("N"),
                        State = PurchaseState.Purchased
                    };
                }
            }
        }

        /// <summary>Test-only: back to unpaid.</summary>
        internal static void ClearGrantsForTests()
        {
            lock (Gate)
                Granted.Clear();
        }

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>One product per distinct non-empty id asked for, described from the id itself.</summary>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            var products = (productIds ?? Array.Empty<string>())
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .Distinct(StringComparer.Ordinal)
                .Select(id => Describe(itemType, id))
                .ToList();
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
        }

        /// <summary>Earlier purchases of this item type: none, unless a test granted some.</summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (Gate)
            {
                var purchases = Granted.Where(g => g.Key.Item1 == itemType).Select(g => Copy(g.Value)).ToList();
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases);
            }
        }

        /// <summary>Throws InAppBillingPurchaseException(UserCancelled) unless a test granted the product.</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null)
        {
            if (string.IsNullOrWhiteSpace(productId))
                throw new InAppBillingPurchaseException(PurchaseError.ItemUnavailable, "No product id was given.");
            lock (Gate)
            {
                if (Granted.TryGetValue((itemType, productId), out var purchase))
                    return Task.FromResult(Copy(purchase));
            }
            throw new InAppBillingPurchaseException(PurchaseError.UserCancelled,
                "No payment was made for " + productId + ": this phone's store takes no payments.");
        }

        /// <summary>True when the token belongs to a purchase the store knows.</summary>
        public Task<bool> FinalizePurchaseAsync(string purchaseToken)
        {
            lock (Gate)
                return Task.FromResult(Granted.Values.Any(p => p.PurchaseToken == purchaseToken));
        }

        /// <summary>Uses up a known purchase of this product, so it is no longer owned. False otherwise.</summary>
        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            lock (Gate)
            {
                var key = Granted.Keys.FirstOrDefault(k => k.Item2 == productId && Granted[k].PurchaseToken == purchaseToken);
                return Task.FromResult(key.Item2 != null && Granted.Remove(key));
            }
        }

        private static InAppBillingProduct Describe(ItemType itemType, string productId)
        {
            // The last dot-separated part of the id, with _ and - as spaces and each word capitalised:
            // "nl.example.bidpoints_100" is named "Bidpoints 100".
            var lastPart = productId.Trim().Split('.').LastOrDefault(p => p.Length > 0) ?? productId;
            var words = lastPart.Split(new[] { '_', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => char.ToUpperInvariant(w[0]) + w.Substring(1));
            var name = string.Join(" ", words);
            if (name.Length == 0)
                name = productId;

            // A price from 1.99 to 20.99 euro that the id alone decides, so one id always costs the same.
            var sum = productId.Aggregate(0, (total, c) => total + c);
            var price = 1.99m + (sum % 20);

            return new InAppBillingProduct
            {
                ProductId = productId,
                Name = name,
                Description = (itemType == ItemType.Subscription ? "Subscription " : "In-app product ") + productId,
                LocalizedPrice = "€ " + price.ToString("0.00", CultureInfo.CurrentCulture)
            };
        }

        private static InAppBillingPurchase Copy(InAppBillingPurchase purchase) => new InAppBillingPurchase
        {
            Id = purchase.Id,
            ProductId = purchase.ProductId,
            PurchaseToken = purchase.PurchaseToken,
            State = purchase.State
        };
    }
}
