// Stands in for the host's view-loading parameters (LoadViewParameter, LoadPropertyViewParameter, GetPropertyViewParameter), PropertyViewTypes and RegionNames.
using System.Collections.Generic;

namespace BelneLia.EDR.Infrastructure
{
    public enum PropertyViewTypes
    {
        Composition,
        Properties
    }

    public static class RegionNames
    {
        /// <summary>
        /// The name of the region that shows an application's forms.
        /// </summary>
        public static string GetRegionNameByApp(string appName)
        {
            return appName + "Region";
        }
    }

    public class LoadViewParameter
    {
        public string AppName { get; set; }

        public string FormNodeKey { get; set; }

        public string ViewKey { get; set; }
    }

    public class LoadPropertyViewParameter
    {
        public string AppName { get; set; }

        public int StreamNumber { get; set; }

        public PropertyViewTypes ViewType { get; set; }
    }

    public class GetPropertyViewParameter
    {
        private static readonly Dictionary<string, FormView> s_Views = new Dictionary<string, FormView>();

        public string AppName { get; set; }

        public int StreamNumber { get; set; }

        public PropertyViewTypes ViewType { get; set; }

        /// <summary>
        /// The stream property view the host added for this app, view type and stream, or null.
        /// </summary>
        public FormView View
        {
            get
            {
                FormView view;
                return s_Views.TryGetValue(Key(AppName, ViewType, StreamNumber), out view) ? view : null;
            }
        }

        public bool IsLoaded
        {
            get { return View != null && View.IsLoaded; }
        }

        /// <summary>
        /// The host adds each stream property view it builds.
        /// </summary>
        public static void AddView(string appName, PropertyViewTypes viewType, int streamNumber, FormView view)
        {
            s_Views[Key(appName, viewType, streamNumber)] = view;
        }

        private static string Key(string appName, PropertyViewTypes viewType, int streamNumber)
        {
            return appName + "|" + viewType + "|" + streamNumber;
        }
    }
}
