/*
 * Request naming the partner, the board number and whether the board comes from the guru
 * selection. The three-argument constructor sets all of them, and the parameterless one leaves
 * them 0 and false.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class GetNewCompactBoardModel
    {
        public GetNewCompactBoardModel(int partnerId, int boardNumber, bool fromGuruSelection)
        {
            PartnerId = partnerId;
            BoardNumber = boardNumber;
            FromGuruSelection = fromGuruSelection;
        }

        public int PartnerId { get; set; }
        public int BoardNumber { get; set; }
        public bool FromGuruSelection { get; set; }

        public GetNewCompactBoardModel()
        {
        }
    }
}
