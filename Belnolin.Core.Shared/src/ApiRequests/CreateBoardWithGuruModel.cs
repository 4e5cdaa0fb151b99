/*
 * Has the same shape as CreateBoardModel, a partner id plus an IsFromTopics flag, but as its own
 * type.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class CreateBoardWithGuruModel : CreateBoardBaseModel
    {
        public bool IsFromTopics { get; set; }

        public CreateBoardWithGuruModel(int partnerId, bool isFromTopics) : base(partnerId)
        {
            IsFromTopics = isFromTopics;
        }

        /// <summary>
        /// Leaves the flag false and PartnerId 0.
        /// </summary>
        public CreateBoardWithGuruModel()
        {
        }
    }
}
