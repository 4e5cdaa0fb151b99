/*
 * An immutable pair of counts, total partnerships and players scored, set only in the constructor;
 * nothing checks how the two relate.
 */
namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class BoardPointStatisticsResponse
    {
        public BoardPointStatisticsResponse(int totalPartnershipsCount, int playersScoredCount)
        {
            TotalPartnershipsCount = totalPartnershipsCount;
            PlayersScoredCount = playersScoredCount;
        }

        public int TotalPartnershipsCount { get; }
        public int PlayersScoredCount { get; }
    }
}
