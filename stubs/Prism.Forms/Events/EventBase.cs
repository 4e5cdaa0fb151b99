// Stand-in for the Prism library, written for this project: the subscriptions of an event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Events
{
    /// <summary>
    /// Holds the subscriptions of one event. Unless keepSubscriberReferenceAlive is true, a
    /// subscription holds its subscriber weakly: once the subscriber object is collected the
    /// subscription lapses.
    /// </summary>
    public abstract class EventBase
    {
        readonly List<Subscription> _subscriptions = new List<Subscription>();

        internal SubscriptionToken Add(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var token = new SubscriptionToken(Remove);
            lock (_subscriptions)
            {
                _subscriptions.Add(new Subscription(token, action, threadOption, keepSubscriberReferenceAlive));
            }

            return token;
        }

        internal void Remove(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => ReferenceEquals(s.Token, token));
            }
        }

        internal void Remove(Delegate action)
        {
            lock (_subscriptions)
            {
                var match = _subscriptions.FirstOrDefault(s => s.Matches(action));
                if (match != null)
                {
                    _subscriptions.Remove(match);
                }
            }
        }

        /// <summary>Runs invoke with each live subscriber's action, on the thread the subscription asked for.</summary>
        internal void PublishCore(Action<Delegate> invoke)
        {
            List<(Delegate Action, ThreadOption ThreadOption)> targets;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.GetAction() == null);
                targets = _subscriptions.Select(s => (s.GetAction(), s.ThreadOption)).Where(t => t.Item1 != null).ToList();
            }

            foreach (var (action, threadOption) in targets)
            {
                switch (threadOption)
                {
                    case ThreadOption.UIThread:
                        // This stub queues the call with Device.BeginInvokeOnMainThread, whereas
                        // Prism posts it to the SynchronizationContext its EventAggregator
                        // captured when it was constructed, and refuses a UIThread subscription
                        // when there was none.
                        Device.BeginInvokeOnMainThread(() => invoke(action));
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => invoke(action));
                        break;
                    default:
                        invoke(action);
                        break;
                }
            }
        }

        sealed class Subscription
        {
            readonly Delegate _strong;
            readonly WeakReference _target;
            readonly MethodInfo _method;
            readonly Type _delegateType;

            public Subscription(SubscriptionToken token, Delegate action, ThreadOption threadOption, bool keepAlive)
            {
                Token = token;
                ThreadOption = threadOption;
                if (keepAlive || action.Target == null)
                {
                    _strong = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                    _delegateType = action.GetType();
                }
            }

            public SubscriptionToken Token { get; }

            public ThreadOption ThreadOption { get; }

            /// <summary>The subscriber's action, or null once a weakly held subscriber is gone.</summary>
            public Delegate GetAction()
            {
                if (_strong != null)
                {
                    return _strong;
                }

                var target = _target.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }

            public bool Matches(Delegate action)
            {
                if (_strong != null)
                {
                    return _strong.Equals(action);
                }

                return ReferenceEquals(_target.Target, action.Target) && _method == action.Method;
            }
        }
    }
}
