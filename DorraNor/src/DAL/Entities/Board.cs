/*
 * Holds one board's record: the east and west players' names and ids, their hands, the dealer,
 * scoring fields and flags for messages and visibility. Every setter is internal except IsObserved
 * and DealsetCode, so only code in the same assembly can change the other values.
 */
using System;
using Belnolin.Core.Shared.Enum;
using System.ComponentModel.DataAnnotations.Schema;

namespace DorraNor.DAL.Entities
{
    public class Board
    {
        public int Id { get; internal set; }
        public int BoardId { get; internal set; }
        public int BoardNumber { get; internal set; }
        public string EastPlayerName { get; internal set; }
        public string WestPlayerName { get; internal set; }
        public int EastPlayerId { get; internal set; }
        public int WestPlayerId { get; internal set; }
        public bool TopicBoard { get; internal set; }
        public bool HasUnreadMessage { get; internal set; }
        public bool HasMessages { get; internal set; }
        public DateTime? LastModified { get; internal set; }
        public string WestHand { get; internal set; }
        public string EastHand { get; internal set; }
        public PositionType Dealer { get; internal set; }
        /// <summary>
        /// The only mapped property with a public setter, so code in any assembly can change it.
        /// </summary>
        public bool IsObserved { get; set; }
        public string PointScoredContract{ get; internal set; }
        public int Points{ get; internal set; }
        public int Stars{ get; internal set; }
        public string ActualCalls{ get; internal set; }

        public string Notes { get; internal set; }
        public bool IsHidden { get; internal set; }

        /// <summary>
        /// Excluded from database mapping, so its value is not stored or loaded with the row.
        /// </summary>
        [NotMapped]
        public string DealsetCode { get; set; }
    }
}
