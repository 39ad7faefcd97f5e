// Stands in for the host helpers its callers reach through ATVInterfacesVB and ATVUtility: CIntlSafeConversion, SpecialCharacterHelper, ExceptionHelper, ContainerHelper.
using System;
using System.Diagnostics;
using System.Globalization;
using Unity;

namespace ATVInterfacesVB
{
    public static class CIntlSafeConversion
    {
        /// <summary>
        /// Reads a number stored with a point or a comma as decimal separator, whatever the culture;
        /// text that is not a number gives 0.
        /// </summary>
        public static double CIntlSafeDbl2(string text)
        {
            double.TryParse((text ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
            return value;
        }
    }

    public static class SpecialCharacterHelper
    {
        /// <summary>
        /// Unit names are stored with coded powers ("m^2", "ft^3") and shown with superscripts ("m²", "ft³").
        /// toCode true turns the shown form into the stored one, false the stored form into the shown one.
        /// </summary>
        public static string ReplaceUnitSpecialCode(string unit, bool toCode)
        {
            if (string.IsNullOrEmpty(unit))
            {
                return unit;
            }
            return toCode
                ? unit.Replace("²", "^2").Replace("³", "^3")
                : unit.Replace("^2", "²").Replace("^3", "³");
        }
    }

    public static class ExceptionHelper
    {
        /// <summary>Writes the exception to the trace log with its source and place.</summary>
        public static void Log(Exception ex, string source, string location, bool showMessage)
        {
            Trace.TraceError("{0}: {1}: {2}", source, location, ex);
        }
    }
}

namespace ATVUtility
{
    public static class ContainerHelper
    {
        /// <summary>The host's Unity container, set by the host at start.</summary>
        public static IUnityContainer s_unityContainer;
    }
}
