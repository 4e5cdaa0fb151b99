/*
 * Pairs a player id with that player's bid point count.
 */
namespace Belnolin.Core.Shared.Models
{
    public class PlayerBidPoint
    {
        public int PlayerId { get; set; }
        public int BidPoints { get; set; }
    }
}
