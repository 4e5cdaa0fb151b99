/*
 * Holds the partner id shared by the board creation requests, whose parameterized constructors
 * pass it to this base.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardBaseModel
    {
        public int PartnerId { get; set; }

        public CreateBoardBaseModel(int partnerId)
        {
            PartnerId = partnerId;
        }

        /// <summary>
        /// Leaves PartnerId at 0 until its setter assigns it.
        /// </summary>
        public CreateBoardBaseModel()
        {
            
        }
    }
}
