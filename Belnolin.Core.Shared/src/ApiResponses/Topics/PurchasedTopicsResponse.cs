/*
 * Lists purchased topics, each a topic id with an enabled flag. The constructor builds the array
 * with ToArray, so later changes to the source sequence do not show through.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belnolin.Core.Shared.ApiResponses.Topics
{
    public class PurchasedTopicsResponse
    {
        public PurchasedTopicsResponse(IEnumerable<PurchasedTopic> purchasedTopics)
        {
            PurchasedTopics = purchasedTopics.ToArray();
        }

        public PurchasedTopic[] PurchasedTopics { get; }
    }

    public class PurchasedTopic
    {
        public int TopicId { get; set; }
        public bool IsEnabled { get; set; }
    }
}
