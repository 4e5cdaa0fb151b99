using Prism.Events;
using Prism.Navigation;

namespace DorraNor.Events
{
    /// <summary>
    /// A board was created away from the Boards tab. The payload holds the navigation parameters
    /// ("NewBoard": the ActiveBoardDto) with which the Boards tab opens BoardPage.
    /// </summary>
    public class NewBoardEvent : PubSubEvent<NavigationParameters>
    {
    }
}
