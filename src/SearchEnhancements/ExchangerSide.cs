/*
 * Names the exchanger side with fixed numeric values and is exposed to COM.
 */
using System.Runtime.InteropServices;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    [ComVisible(true)]
    public enum ExchangerSide
    {
        Undefined = 0,
        Tube = 1,
        Shell = 2
    }
}
