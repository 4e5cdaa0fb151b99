/*
 * Flat state of a board still being bid: ids and number, an optional topic, actual and robo calls
 * as strings, the dealer, vulnerability, notes, both hands, player ids and names, message flags
 * and a dealset code.
 */
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class ActiveBoardResponse
    {
        public int BoardId { get; set; }
        public int BoardNumber { get; set; }
        public int? TopicId { get; set; }
        public string TopicTitle { get; set; }
        public string ActualCalls { get; set; }
        public string RoboCalls { get; set; }
        public string RoboCallsExplanation { get; set; }
        /// <summary>
        /// This is the PositionType that BiddingHelper uses as its starting point when it maps call
        /// numbers to seats.
        /// </summary>
        public PositionType Dealer { get; set; }
        public string Vulnerable { get; set; }
        public string Notes { get; set; }
        public string FinalNote { get; set; }
        public int EastPlayerId { get; set; }
        public int WestPlayerId { get; set; }
        public string WestHand { get; set; }
        public string EastHand { get; set; }
        public string EastPlayerName { get; set; }
        public string WestPlayerName { get; set; }
        public bool HasMessages { get; set; }
        public bool HasNewMessage { get; set; }
        public string DealsetCode { get; set; }
    }
}
