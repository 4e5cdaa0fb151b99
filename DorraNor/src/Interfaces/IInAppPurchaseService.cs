/*
 * Declares store operations: loading subscriptions and products as InAppPurchase lists, restoring
 * purchases with a bool result, and saving a RawPurchaseModel.
 */
using Belnolin.Core.Shared.ApiRequests;
using DorraNor.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IInAppPurchaseService
    {
        Task<List<InAppPurchase>> LoadSubscriptions();

        Task<List<InAppPurchase>> LoadProducts();

        Task<bool> RestorePurchasesAsync();

        Task SaveRawPurchaseAsync(RawPurchaseModel rawPurchase);
    }
}
