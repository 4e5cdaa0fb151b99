/*
 * A finished board preview that adds to BoardPreviewResponseBase both players' observing statuses,
 * the contract that scored, points, stars and each player's notes.
 */
using Belnolin.Core.Shared.ApiResponses.CompactBoards.Base;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class FinishedBoardPreviewResponse : BoardPreviewResponseBase
    {
        public ObservingStatus EastObservingStatus { get; set; }
        public ObservingStatus WestObservingStatus { get; set; }
        public string PointScoredContract { get; set; }
        public int Points { get; set; }
        public int Stars { get; set; }
        public string WestPlayerNotes { get; set; }
        public string EastPlayerNotes { get; set; }
    }
}
