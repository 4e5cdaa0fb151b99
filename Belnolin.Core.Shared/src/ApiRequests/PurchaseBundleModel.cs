/*
 * Request naming the bundle to buy by its id; the parameterless constructor leaves BundleId at 0.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class PurchaseBundleModel
    {
        public PurchaseBundleModel(int bundleId)
        {
            BundleId = bundleId;
        }

        public int BundleId { get; set; }

        public PurchaseBundleModel()
        {
            
        }
    }
}
