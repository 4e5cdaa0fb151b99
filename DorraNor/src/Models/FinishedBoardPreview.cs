/*
 * Holds summary data for one finished board as settable properties, with hands, calls and notes
 * stored as strings and the dealer as a PositionType.
 */
using Belnolin.Core.Shared.Enum;
using System;

namespace DorraNor.Models
{
    public class FinishedBoardPreview
    {
        /// <summary>
        /// BoardId and BoardNumber are separate values; nothing here links them.
        /// </summary>
        public int BoardId { get; set; }
        public int BoardNumber { get; set; }
        public string EastPlayerName { get; set; }
        public string WestPlayerName { get; set; }
        public int EastPlayerId { get; set; }
        public int WestPlayerId { get; set; }
        public bool TopicBoard { get; set; }
        public bool HasMessages { get; set; }
        public bool HasUnreadMessage { get; set; }
        /// <summary>
        /// Keeps the offset, unlike CallModel's DateTime.
        /// </summary>
        public DateTimeOffset LastModified { get; set; }
        public string WestHand { get; set; }
        public string EastHand { get; set; }
        public PositionType Dealer { get; set; }
        /// <summary>
        /// All calls sit in one string, unlike per-call CallModel.
        /// </summary>
        public string ActualCalls { get; set; }
        public bool IsObserved { get; set; }
        public string PointScoredContract { get; set; }
        public int Points { get; set; }
        public int Stars { get; set; }
        public string Notes { get; set; }
        public bool IsHidden { get; set; }
        public string DealsetCode { get; set; }
    }
}
