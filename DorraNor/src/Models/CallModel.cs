/*
 * Plain data carrier for one call in an auction, made only of settable properties with no logic,
 * defaults or validation.
 */
using System;

namespace DorraNor.Models
{
    public class CallModel
    {
        public int ActualCallId { get; set; }

        public int ActualAuctionId { get; set; }

        public int Round { get; set; }

        public int PositionId { get; set; }

        public string Call { get; set; }

        public DateTime CreationDate { get; set; }

        public int NewPartnerId { get; set; }

        /// <summary>
        /// Set independently of the other fields; nothing here derives it.
        /// </summary>
        public bool ItIsMyTurn {get;set;}

        public int BoardNumber { get; set; }
    }
}
