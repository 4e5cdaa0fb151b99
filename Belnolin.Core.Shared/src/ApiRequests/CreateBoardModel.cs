/*
 * Board creation request with one flag, IsFromTopics, beside the inherited PartnerId.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardModel : CreateBoardBaseModel
    {
        public bool IsFromTopics { get; set; }

        public CreateBoardModel(int partnerId, bool isFromTopics) : base(partnerId)
        {
            IsFromTopics = isFromTopics;
        }

        /// <summary>
        /// Leaves IsFromTopics false and PartnerId 0.
        /// </summary>
        public CreateBoardModel() { }
    }
}
