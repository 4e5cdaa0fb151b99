/*
 * Shared shape of a board preview: board ids, both players' names and ids, message flags, hands,
 * dealer and call strings. Hands and calls are plain strings with no format enforced here. Dealer
 * uses PositionType, so it reads NotSet if never assigned.
 */
using System;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards.Base
{
    public class BoardPreviewResponseBase
    {
        public int BoardId { get; set; }
        public int BoardNumber { get; set; }
        public string EastPlayerName { get; set; }
        public string WestPlayerName { get; set; }
        public int EastPlayerId { get; set; }
        public int WestPlayerId { get; set; }
        public bool TopicBoard { get; set; }
        public bool HasMessages { get; set; }
        public bool HasUnreadMessage { get; set; }
        public DateTimeOffset LastModified { get; set; }
        public string WestHand { get; set; }
        public string EastHand { get; set; }
        public PositionType Dealer { get; set; }
        public string ActualCalls { get; set; }
        public string RoboCalls { get; set; }
        public string RoboCallsExplanation { get; set; }
        public string DealsetCode { get; set; }
    }
}
