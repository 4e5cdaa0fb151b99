using Prism.Events;

namespace DorraNor.Events
{
    /// <summary>
    /// The board pager moved to another board and the shown board is up to date. It carries no
    /// payload.
    /// </summary>
    public class BoardNavigatedEvent : PubSubEvent
    {
    }
}
