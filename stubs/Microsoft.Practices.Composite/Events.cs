// Stands in for Prism 2's Microsoft.Practices.Composite.Events: the event aggregator (one event object per event type).
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>Hands out the one shared event object of each event type.</summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : new();
    }

    /// <summary>Keeps one event object per event type, made on first request.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out object evnt))
                {
                    evnt = new TEventType();
                    _events.Add(typeof(TEventType), evnt);
                }
                return (TEventType)evnt;
            }
        }
    }
}
