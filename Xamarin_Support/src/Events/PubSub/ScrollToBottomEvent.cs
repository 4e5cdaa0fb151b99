using Prism.Events;

namespace Xamarin_Support.Events
{
    /// <summary>
    /// Asks the chat list to scroll to its newest message. The payload is not read.
    /// </summary>
    public class ScrollToBottomEvent : PubSubEvent<string>
    {
    }
}
