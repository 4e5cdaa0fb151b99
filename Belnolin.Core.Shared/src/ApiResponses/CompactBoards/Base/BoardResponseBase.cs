/*
 * Minimal board response fields, where the nullable TopicId lets a board report no topic as null.
 */
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards.Base
{
    public class BoardResponseBase
    {
        public int BoardId { get; set; }
        public int BoardNumber { get; set; }
        public int? TopicId { get; set; }
        public string TopicTitle { get; set; }
        public string ActualCalls { get; set; }
        public string RoboCalls { get; set; }
        /// <summary>
        /// Reads PositionType.NotSet when never assigned.
        /// </summary>
        public PositionType Dealer { get; set; }
    }
}
