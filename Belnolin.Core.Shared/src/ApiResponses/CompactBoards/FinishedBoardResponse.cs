/*
 * Full view of a finished board. It repeats every ActiveBoardResponse property by hand rather than
 * inheriting them. It then adds topic difficulty, a nullable last-modified time, the
 * point-rewarded contracts, points, stars and result strings for one, two and three stars, and a
 * point-reward-system flag. It also holds two nested topic statistics objects.
 */
using System;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class FinishedBoardResponse
    {
        public int BoardId { get; set; }
        public int? TopicId { get; set; }
        public string TopicTitle { get; set; }
        public string ActualCalls { get; set; }
        public string RoboCalls { get; set; }
        public string RoboCallsExplanation { get; set; }
        public string FinalNote { get; set; }
        public PositionType Dealer { get; set; }
        public int BoardNumber { get; set; }
        public string Notes { get; set; }
        public string WestHand { get; set; }
        public string EastHand { get; set; }
        public DifficultyLevel? TopicDifficulty { get; set; }
        public DateTimeOffset? LastModified { get; set; }
        /// <summary>
        /// Kept as one string; PointContractsDeserializer.Deserialize takes a string of this name
        /// and splits it on '|'.
        /// </summary>
        public string PointRewardedContracts { get; set; }
        public int Points { get; set; }
        public int Stars { get; set; }
        public string OneStarResults { get; set; }
        public string TwoStarResults { get; set; }
        public string ThreeStarResults { get; set; }
        public bool HasMessages { get; set; }
        public bool HasNewMessage { get; set; }
        public string Vulnerable { get; set; }
        public string EastPlayerName { get; set; }
        public string WestPlayerName { get; set; }
        public int EastPlayerId { get; set; }
        public int WestPlayerId { get; set; }
        public bool IsPointRewardSystem { get; set; }
        public string DealsetCode { get; set; }
        /// <summary>
        /// Starter statistics count boards played and correct biddings, while NonStarterStatistics
        /// below carries an average rating and a total reward instead.
        /// </summary>
        public StarterTopicPlayerStatisticsResponse StarterStatistics { get; set; }
        public NonStarterTopicPlayerStatisticsResponse NonStarterStatistics { get; set; }
    }
}
