// Stands in for Prism 2's Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<T>.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>
    /// An event with a payload: Publish calls every subscribed action, on the publisher's thread, in
    /// subscription order.
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }
        }

        /// <summary>Removes the subscription of an equal delegate (same target and method).</summary>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscribers)
            {
                _subscribers.Remove(subscriber);
            }
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }
            foreach (var subscriber in subscribers)
            {
                subscriber(payload);
            }
        }
    }
}
