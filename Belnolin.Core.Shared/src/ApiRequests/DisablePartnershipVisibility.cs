/*
 * Request holding only a partner id; it does not derive from CreateBoardBaseModel, though it has
 * the same single property.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class DisablePartnershipVisibility
    {
        public DisablePartnershipVisibility(int partnerId)
        {
            PartnerId = partnerId;
        }

        public int PartnerId { get; set; }

        /// <summary>
        /// Leaves PartnerId at 0.
        /// </summary>
        public DisablePartnershipVisibility()
        {
        }
    }
}
