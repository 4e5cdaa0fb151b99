/*
 * Declares an asynchronous check of a product id and purchase token that returns a bool.
 */
using System.Threading.Tasks;

namespace DorraNor.Services
{
    public interface IVerifyInAppPurchaseService
    {
        Task<bool> VerifyPurchase(string productId, string purchaseToken);
    }
}
