using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiRequests;
using DorraNor.Enums;
using DorraNor.Interfaces;
using DorraNor.Models;
using Plugin.InAppBilling;
using Xamarin.Forms;

namespace DorraNor.Services
{
    /// <summary>
    /// Store side of purchases. The backend names the product ids on sale and the store describes
    /// them; restoring asks the store for earlier subscription purchases and has each verified
    /// before the backend is told.
    /// </summary>
    public class InAppPurchaseService : IInAppPurchaseService
    {
        private readonly IBid72Service _bid72Service;

        public InAppPurchaseService(IBid72Service bid72Service)
        {
            _bid72Service = bid72Service;
        }

        public Task<List<InAppPurchase>> LoadSubscriptions()
        {
            return LoadAsync(InAppPurchaseType.Subscriptions, ItemType.Subscription);
        }

        public Task<List<InAppPurchase>> LoadProducts()
        {
            return LoadAsync(InAppPurchaseType.Products, ItemType.InAppPurchase);
        }

        /// <summary>
        /// True only when the store holds a bought subscription that passed verification and the
        /// backend then confirmed the restore. A store without earlier purchases gives false.
        /// </summary>
        public async Task<bool> RestorePurchasesAsync()
        {
            if (!CrossInAppBilling.IsSupported)
            {
                return false;
            }

            if (!await CrossInAppBilling.Current.ConnectAsync())
            {
                return false;
            }

            try
            {
                var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);
                var bought = (purchases ?? Enumerable.Empty<InAppBillingPurchase>())
                    .Where(purchase => purchase != null
                                    && purchase.State == PurchaseState.Purchased
                                    && !string.IsNullOrEmpty(purchase.ProductId)
                                    && !string.IsNullOrEmpty(purchase.PurchaseToken))
                    .ToList();

                if (!bought.Any())
                {
                    return false;
                }

                // Each purchase goes through the same verification as a new purchase on
                // SubscriptionPage. Only a verified purchase counts.
                var verifier = DependencyService.Get<IVerifyInAppPurchaseService>();
                if (verifier == null)
                {
                    return false;
                }

                var anyVerified = false;
                foreach (var purchase in bought)
                {
                    if (await verifier.VerifyPurchase(purchase.ProductId, purchase.PurchaseToken))
                    {
                        anyVerified = true;
                    }
                }

                if (!anyVerified)
                {
                    return false;
                }

                return await _bid72Service.SubscriptionRestored();
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        public Task SaveRawPurchaseAsync(RawPurchaseModel rawPurchase)
        {
            return _bid72Service.SaveRawPurchaseAsync(rawPurchase);
        }

        /// <summary>
        /// The products come back in the order of the backend's ids. Ids the store does not know
        /// are left out.
        /// </summary>
        private async Task<List<InAppPurchase>> LoadAsync(InAppPurchaseType type, ItemType itemType)
        {
            var productIds = (await _bid72Service.GetProductCodes(type) ?? new string[0])
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .Distinct(StringComparer.Ordinal)
                .ToArray();

            if (productIds.Length == 0 || !CrossInAppBilling.IsSupported)
            {
                return new List<InAppPurchase>();
            }

            if (!await CrossInAppBilling.Current.ConnectAsync())
            {
                return new List<InAppPurchase>();
            }

            try
            {
                var products = await CrossInAppBilling.Current.GetProductInfoAsync(itemType, productIds);
                var byId = (products ?? Enumerable.Empty<InAppBillingProduct>())
                    .Where(product => product?.ProductId != null)
                    .GroupBy(product => product.ProductId, StringComparer.Ordinal)
                    .ToDictionary(group => group.Key, group => group.First(), StringComparer.Ordinal);

                return productIds
                    .Where(byId.ContainsKey)
                    .Select(id => byId[id])
                    .Select(product => new InAppPurchase
                    {
                        ProductId = product.ProductId,
                        Title = product.Name,
                        Price = product.LocalizedPrice
                    })
                    .ToList();
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }
    }
}
