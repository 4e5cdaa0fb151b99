/*
 * Board creation request that adds a board number to the inherited PartnerId.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardByNumberModel : CreateBoardBaseModel
    {
        public int BoardNumber { get; set; }

        public CreateBoardByNumberModel(int partnerId, int boardNumber) : base(partnerId)
        {
            BoardNumber = boardNumber;
        }

        /// <summary>
        /// Leaves both BoardNumber and PartnerId at 0.
        /// </summary>
        public CreateBoardByNumberModel()
        {
        }
    }
}
