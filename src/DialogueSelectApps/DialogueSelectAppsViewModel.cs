using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;

namespace BelneLia.EDR.Components.UtilityForms.DialogueSelectApps
{
    /// <summary>
    /// DataContext of FrmDialogueSelectApps; the window does its work with the service it is given.
    /// </summary>
    public class DialogueSelectAppsViewModel : ModelBase
    {
        public DialogueSelectAppsViewModel(IATVService service)
        {
            Service = service;
        }
    }
}
