/*
 * Holds a search outcome for COM callers: the chosen shell and tube enhancements and their Re, Co
 * and F data points.
 */
using System.Runtime.InteropServices;
using BelneLia.EDR.Components.UtilityForms.Base;


namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class SearchEnhancementsResult
    {
        public EnhancementItem ShellID { get; set; }
        public EnhancementItem TubeID { get; set; }
        public EnhancementDataItem[] ShellData { get; set; }
        public EnhancementDataItem[] TubeData { get; set; }


    }
}
