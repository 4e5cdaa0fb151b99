/*
 * Selects subscriptions or products, and is the argument type of GetProductCodes.
 */
namespace DorraNor.Enums
{
    public enum InAppPurchaseType
    {
        Subscriptions,
        Products
    }
}
