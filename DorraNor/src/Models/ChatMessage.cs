/*
 * Carries a message type and a board identifier, held as a string.
 */
namespace DorraNor.Models
{
    public class ChatMessage
    {
        public WebSocketMessageType WebSocketMessageType { get; set; }

        public string BoardId { get; set; }
    }
}
