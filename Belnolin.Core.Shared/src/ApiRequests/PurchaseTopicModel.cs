/*
 * Request naming the topic to buy by its id; the parameterless constructor leaves TopicId at 0.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class PurchaseTopicModel
    {
        public PurchaseTopicModel(int topicId)
        {
            TopicId = topicId;
        }

        public int TopicId { get; set; }

        public PurchaseTopicModel()
        {
            
        }
    }
}
