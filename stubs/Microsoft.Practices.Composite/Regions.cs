// Stands in for Prism 2's Microsoft.Practices.Composite.Regions: the region manager the host hands in.
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegion
    {
        /// <summary>The view added to the region under this name, or null.</summary>
        object GetView(string viewName);

        IEnumerable<object> ActiveViews { get; }
    }
}
