using Prism.Events;

namespace Xamarin_Support.Events
{
    /// <summary>
    /// Published when a page wants its slide-over panel shown; the payload names the page
    /// ("BoardPage").
    /// </summary>
    public class ShowSlideEvent : PubSubEvent<string>
    {
    }
}
