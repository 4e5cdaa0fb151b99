/*
 * Board fields shared by the active and finished board DTOs: the deal, the East and West hands and
 * players, the calls made, the topic link and the message flags.
 */
using Belnolin.Core.Shared.Enum;

namespace DorraNor.DTOs
{
    public class BaseBoardDto
    {
        public int BoardId { get; set; }
        public int BoardNumber { get; set; }
        /// <summary>
        /// Nullable, so a board need not be tied to a topic.
        /// </summary>
        public int? TopicId { get; set; }
        public string TopicTitle { get; set; }
        public string ActualCalls { get; set; }
        public string RoboCalls { get; set; }
        public string RoboCallsExplanation { get; set; }
        public string FinalNote { get; set; }
        public PositionType Dealer { get; set; }
        public string Vulnerable { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// These seat ids are what the subclasses compare against when they pick the opposite
        /// player.
        /// </summary>
        public int EastPlayerId { get; set; }
        public int WestPlayerId { get; set; }
        public string WestHand { get; set; }
        public string EastHand { get; set; }
        public bool HasMessages { get; set; }
        public bool HasNewMessage { get; set; }
        public string EastPlayerName { get; set; }
        public string WestPlayerName { get; set; }
        public string DealsetCode { get; set; }
    }
}
