/*
 * Extends the topic request with BoardsCount, so one model carries the partner id, the topic id
 * and a count.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardsFromTopicModel : CreateBoardFromTopicModel
    {
        public int BoardsCount { get; set; }

        public CreateBoardsFromTopicModel(int partnerId, int topicId, int boardsCount) : base(partnerId, topicId)
        {
            BoardsCount = boardsCount;
        }

        /// <summary>
        /// All three values stay 0 here.
        /// </summary>
        public CreateBoardsFromTopicModel()
        {
        }
    }
}
