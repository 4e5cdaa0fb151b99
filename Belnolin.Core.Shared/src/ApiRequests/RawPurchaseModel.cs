/*
 * Purchase request with player id, product id string and an int platform.
 */
namespace Belnolin.Core.Shared.ApiRequests;

public class RawPurchaseModel
{
    public int PlayerId { get; set; }
    public string ProductId { get; set; }
    public int Platform { get; set; }
}
