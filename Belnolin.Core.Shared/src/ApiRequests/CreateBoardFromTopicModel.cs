/*
 * Board creation request that adds a topic id to the inherited PartnerId.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardFromTopicModel : CreateBoardBaseModel
    {
        public CreateBoardFromTopicModel(int partnerId, int topicId) : base(partnerId)
        {
            this.TopicId = topicId;
        }

        public int TopicId { get; set; }

        /// <summary>
        /// Leaves both TopicId and PartnerId at 0.
        /// </summary>
        public CreateBoardFromTopicModel()
        {
        }
    }
}
