// Stands in for the host's BelneLia.EDR.Infrastructure helpers: application names, region names and the view parameters.
using System.Collections.Generic;

namespace BelneLia.EDR.Infrastructure
{
    /// <summary>The app the user works in and the shown name of each app key; the host sets both.</summary>
    public static class ApplicationNames
    {
        public static string CurrentAppName { get; set; }

        public static Dictionary<string, string> ApplicationNameMap { get; } = new Dictionary<string, string>();
    }

    public static class RegionNames
    {
        /// <summary>The name of the region that shows the forms of an app: the app name followed by "Region".</summary>
        public static string GetRegionNameByApp(string appName)
        {
            return appName + "Region";
        }
    }

    public enum PropertyViewTypes
    {
        Composition,
        Properties
    }

    /// <summary>Names a form of an app to load into a region.</summary>
    public class LoadViewParameter
    {
        public string AppName { get; set; }
        public string FormNodeKey { get; set; }
        public string ViewKey { get; set; }
    }

    /// <summary>Names the composition or properties view of a stream of an app.</summary>
    public class LoadPropertyViewParameter
    {
        public string AppName { get; set; }
        public int StreamNumber { get; set; }
        public PropertyViewTypes ViewType { get; set; }
    }

    /// <summary>Asks for the composition or properties view of a stream; View and IsLoaded are set by whoever holds it.</summary>
    public class GetPropertyViewParameter
    {
        public string AppName { get; set; }
        public int StreamNumber { get; set; }
        public PropertyViewTypes ViewType { get; set; }
        public FormView View { get; set; }
        public bool IsLoaded { get; set; }
    }
}
