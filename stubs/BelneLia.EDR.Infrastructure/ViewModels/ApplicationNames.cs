// Stands in for the host's ApplicationNames: the application the user works in and the display names of the applications.
using System.Collections.Generic;

namespace BelneLia.EDR.Infrastructure
{
    public static class ApplicationNames
    {
        /// <summary>
        /// Set by the host when the user switches application.
        /// </summary>
        public static string CurrentAppName { get; set; }

        /// <summary>
        /// Display name by application name; the host fills it.
        /// </summary>
        public static Dictionary<string, string> ApplicationNameMap { get; } = new Dictionary<string, string>();
    }
}
