// Stands in for the host's BelneLia.EDR.Infrastructure.Events: the events published through the event aggregator.
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.EDR.Infrastructure.Events
{
    /// <summary>Published when a view asks the open dialogs to close.</summary>
    public class ViewClosedEvent : CompositePresentationEvent<ViewClosedEventArgs>
    {
    }

    public class ViewClosedEventArgs
    {
    }

    /// <summary>Published when a recap file has been loaded into an app.</summary>
    public class RecapLoadedEvent : CompositePresentationEvent<RecapLoadedEventArgs>
    {
    }

    public class RecapLoadedEventArgs
    {
        public string AppName { get; set; }
    }

    /// <summary>Published with a form node key when that form's preview should be checked.</summary>
    public class CheckPreviewEvent : CompositePresentationEvent<string>
    {
    }
}
