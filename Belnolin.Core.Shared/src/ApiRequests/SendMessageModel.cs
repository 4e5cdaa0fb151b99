/*
 * Request wrapping the text of one message to send.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class SendMessageModel
    {
        public string Text { get; set; }
    }
}
