// Stand-in for the Prism library, written for this project: PubSubEvent and PubSubEvent<TPayload>.
using System;

namespace Prism.Events
{
    /// <summary>An event without payload; the app derives its event types from it.</summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false)
            => Add(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish() => PublishCore(action => ((Action)action)());

        public void Unsubscribe(SubscriptionToken token) => Remove(token);

        public void Unsubscribe(Action subscriber) => Remove(subscriber);
    }

    /// <summary>An event with a payload of type TPayload; the app derives its event types from it.</summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = false)
            => Add(action, threadOption, keepSubscriberReferenceAlive);

        public void Publish(TPayload payload) => PublishCore(action => ((Action<TPayload>)action)(payload));

        public void Unsubscribe(SubscriptionToken token) => Remove(token);

        public void Unsubscribe(Action<TPayload> subscriber) => Remove(subscriber);
    }
}
