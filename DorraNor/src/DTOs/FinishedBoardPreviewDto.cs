/*
 * Summary of a finished board for listings, holding players, hands, calls, score and message flags
 * but no topic statistics, and not derived from BaseBoardDto.
 */
using System;
using Belnolin.Core.Shared.Enum;

namespace DorraNor.DTOs
{
    public class FinishedBoardPreviewDto
    {
        public int BoardId { get; set; }
        public int BoardNumber { get; set; }

        public string EastPlayerName { get; set; }

        public string WestPlayerName { get; set; }

        public int EastPlayerId { get; set; }
        public int WestPlayerId { get; set; }
        /// <summary>
        /// A plain flag, where the full board DTOs carry TopicId and TopicTitle.
        /// </summary>
        public bool TopicBoard { get; set; }

        public bool HasMessages { get; set; }

        /// <summary>
        /// Called HasUnreadMessage here, while BaseBoardDto uses HasNewMessage.
        /// </summary>
        public bool HasUnreadMessage { get; set; }

        public DateTimeOffset LastModified { get; set; }

        public string WestHand { get; set; }
        public string EastHand { get; set; }

        public PositionType Dealer { get; set; }
        public string ActualCalls { get; set; }

        public bool IsObserved { get; set; }
        /// <summary>
        /// A single string, where FinishedBoardDto has PointRewardedContracts.
        /// </summary>
        public string PointScoredContract { get; set; }

        public int Points { get; set; }
        public int Stars { get; set; }
        public string Notes { get; set; }
        public string DealsetCode { get; set; }
    }
}
