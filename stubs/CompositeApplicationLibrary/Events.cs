// Stand-in for the Prism v1 Composite Application Library (CAL), written from this program's
// calls; it is not the real library. Only the members the program uses are here.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>Data of an event raised by a view: one value.</summary>
    public class DataEventArgs<TData> : EventArgs
    {
        /// <summary>Creates the arguments around <paramref name="value"/>.</summary>
        public DataEventArgs(TData value)
        {
            Value = value;
        }

        /// <summary>The value carried by the event.</summary>
        public TData Value { get; private set; }
    }

    /// <summary>Hands out one shared instance of each event type.</summary>
    public interface IEventAggregator
    {
        /// <summary>Returns the single instance of <typeparamref name="TEvent"/>, creating it on first use.</summary>
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    /// <summary>Default <see cref="IEventAggregator"/>: one event instance per type.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        /// <inheritdoc />
        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEvent), out existing))
                {
                    existing = new TEvent();
                    events.Add(typeof(TEvent), existing);
                }
                return (TEvent)existing;
            }
        }
    }

    /// <summary>Base class of all events handed out by <see cref="IEventAggregator"/>.</summary>
    public abstract class EventBase
    {
    }
}

namespace Microsoft.Practices.Composite.Wpf.Events
{
    /// <summary>
    /// An event with a payload of type <typeparamref name="TPayload"/>. Publish runs the
    /// subscribers at once, synchronously, on the caller's thread, in subscription order, and a
    /// subscriber's exception reaches the publisher unchanged.
    /// </summary>
    public class CompositeWpfEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        /// <summary>Subscribes <paramref name="action"/>, holding its target weakly.</summary>
        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, false);
        }

        /// <summary>
        /// Subscribes <paramref name="action"/>; with <paramref name="keepSubscriberReferenceAlive"/>
        /// true the target is held strongly, otherwise weakly (a collected target is dropped).
        /// </summary>
        public void Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            if (action == null) throw new ArgumentNullException("action");
            Subscription subscription = keepSubscriberReferenceAlive
                ? (Subscription)new StrongSubscription(action)
                : new WeakSubscription(action);
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }
        }

        /// <summary>Removes the first subscription with the same target and method as <paramref name="action"/>.</summary>
        public void Unsubscribe(Action<TPayload> action)
        {
            if (action == null) return;
            lock (subscriptions)
            {
                for (int i = 0; i < subscriptions.Count; i++)
                {
                    if (subscriptions[i].Matches(action))
                    {
                        subscriptions.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>Runs every live subscriber with <paramref name="payload"/>, over a snapshot of the list.</summary>
        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> toRun = new List<Action<TPayload>>();
            lock (subscriptions)
            {
                for (int i = subscriptions.Count - 1; i >= 0; i--)
                {
                    if (subscriptions[i].GetAction() == null)
                        subscriptions.RemoveAt(i);
                }
                foreach (Subscription s in subscriptions)
                {
                    Action<TPayload> a = s.GetAction();
                    if (a != null) toRun.Add(a);
                }
            }
            foreach (Action<TPayload> action in toRun)
            {
                action(payload);
            }
        }

        private abstract class Subscription
        {
            /// <summary>The delegate to run, or null when its target has been collected.</summary>
            public abstract Action<TPayload> GetAction();
            public abstract bool Matches(Action<TPayload> action);
        }

        private sealed class StrongSubscription : Subscription
        {
            private readonly Action<TPayload> action;
            public StrongSubscription(Action<TPayload> action) { this.action = action; }
            public override Action<TPayload> GetAction() { return action; }
            public override bool Matches(Action<TPayload> other)
            {
                return ReferenceEquals(action.Target, other.Target) && action.Method == other.Method;
            }
        }

        private sealed class WeakSubscription : Subscription
        {
            // Static methods have no target to lose, so the delegate itself is kept.
            private readonly Action<TPayload> staticAction;
            private readonly WeakReference target;
            private readonly MethodInfo method;

            public WeakSubscription(Action<TPayload> action)
            {
                method = action.Method;
                if (action.Target == null)
                    staticAction = action;
                else
                    target = new WeakReference(action.Target);
            }

            public override Action<TPayload> GetAction()
            {
                if (staticAction != null) return staticAction;
                object t = target.Target;
                if (t == null) return null;
                // A typed delegate rebuilt on the live target: calling it does not wrap exceptions.
                return (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), t, method);
            }

            public override bool Matches(Action<TPayload> other)
            {
                if (other.Method != method) return false;
                object t = staticAction != null ? null : target.Target;
                if (staticAction == null && t == null) return false;
                return ReferenceEquals(t, other.Target);
            }
        }
    }
}
