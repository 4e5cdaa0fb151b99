/*
 * Result data for a completed board: its scoring mode, points and stars, star result texts, and
 * starter or non-starter statistics from the topic API responses.
 */
using System;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Enum;

namespace DorraNor.DTOs
{
    public class FinishedBoardDto : BaseBoardDto
    {
        public bool IsPointRewardSystem { get; set; }
        public DifficultyLevel? TopicDifficulty { get; set; }
        public DateTimeOffset LastModified { get; set; }
        public string PointRewardedContracts { get; set; }

        public int Points { get; set; }
        public int Stars { get; set; }

        public string OneStarResults { get; set; }
        public string TwoStarResults { get; set; }
        public string ThreeStarResults { get; set; }
        public StarterTopicPlayerStatisticsResponse StarterStatistics { get; set; }

        public NonStarterTopicPlayerStatisticsResponse NonStarterStatistics { get; set; }

        /// <summary>
        /// Same rule as in ActiveBoardDto: an id that is not EastPlayerId returns East, and only
        /// EastPlayerId returns West, so an unknown id also yields East.
        /// </summary>
        public int GetOppositePlayerId(int currentPlayerId)
        {
            if (currentPlayerId != EastPlayerId)
                return EastPlayerId;

            return WestPlayerId;
        }
    }
}
