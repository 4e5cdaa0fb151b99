/*
 * A template for one board: its number, an optional topic, vulnerability, both hands, the dealer,
 * robo calls with their explanation, a final note and a dealset code. The hands are named HandWest
 * and HandEast here, unlike WestHand and EastHand in the board responses.
 */
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.Dto
{
    public class BoardTemplateDto
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public int? TopicId { get; set; }
        public string TopicTitle { get; set; }
        public string Vulnerable { get; set; }
        public string HandWest { get; set; }
        public string HandEast { get; set; }
        public PositionType Dealer { get; set; }
        public string RoboCalls { get; set; }  
        public string RoboCallsExplanation { get; set; }
        public string FinalNote { get; set; }
        public string DealsetCode { get; set; }
    }
}
