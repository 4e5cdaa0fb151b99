/*
 * Like CreateBoardsFromTopicModel but without a topic: a partner id plus BoardsCount.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardsModel : CreateBoardBaseModel
    {
        public int BoardsCount { get; set; }

        public CreateBoardsModel(int partnerId, int boardsCount) : base(partnerId)
        {
            BoardsCount = boardsCount;
        }

        /// <summary>
        /// Leaves both values at 0.
        /// </summary>
        public CreateBoardsModel()
        {
        }
    }
}
