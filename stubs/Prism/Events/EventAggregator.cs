/*
 * Stands in for Prism's event aggregator (Prism is not served by this workplace's NuGet): one
 * event object per event type; handlers run at once on the publishing thread, and a subscriber is
 * held weakly, so one that nothing else references any more stops receiving.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
        private sealed class Subscription
        {
            public WeakReference Target;
            public MethodInfo Method;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        protected void InternalSubscribe(Delegate handler)
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            lock (subscriptions)
            {
                subscriptions.Add(new Subscription
                {
                    Target = handler.Target == null ? null : new WeakReference(handler.Target),
                    Method = handler.Method,
                });
            }
        }

        /// <summary>
        /// The live handlers as delegates of the given type; subscriptions whose target was
        /// collected are dropped.
        /// </summary>
        protected List<Delegate> LiveHandlers(Type delegateType)
        {
            var live = new List<Delegate>();
            lock (subscriptions)
            {
                for (int i = subscriptions.Count - 1; i >= 0; i--)
                {
                    var s = subscriptions[i];
                    object target = s.Target?.Target;
                    if (s.Target != null && target == null)
                    {
                        subscriptions.RemoveAt(i);
                        continue;
                    }
                    live.Insert(0, target == null
                        ? Delegate.CreateDelegate(delegateType, s.Method)
                        : Delegate.CreateDelegate(delegateType, target, s.Method));
                }
            }
            return live;
        }
    }

    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) => InternalSubscribe(action);

        public void Publish()
        {
            foreach (Action handler in LiveHandlers(typeof(Action))) handler();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> handler in LiveHandlers(typeof(Action<TPayload>))) handler(payload);
        }
    }
}
