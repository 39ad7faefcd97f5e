using System.Runtime.InteropServices;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    /// <summary>
    /// One data row of an enhancement: Re, Co and F as read from the *SideData table.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class EnhancementDataItem
    {
        public string Re { get; set; }
        public string Co { get; set; }
        public string F { get; set; }
    }
}
