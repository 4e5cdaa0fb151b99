// Stand-in for the Prism library, written for this project: the event aggregator.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        /// <summary>The one instance of the event type, made on first use.</summary>
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>Where a subscriber's action runs when the event is published.</summary>
    public enum ThreadOption
    {
        /// <summary>On the thread that publishes.</summary>
        PublisherThread,
        /// <summary>Queued to the UI thread with Device.BeginInvokeOnMainThread.</summary>
        UIThread,
        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread,
    }

    /// <summary>Identifies one subscription; disposing it unsubscribes.</summary>
    public sealed class SubscriptionToken : IDisposable
    {
        readonly Action<SubscriptionToken> _unsubscribe;

        internal SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose() => _unsubscribe(this);
    }
}
