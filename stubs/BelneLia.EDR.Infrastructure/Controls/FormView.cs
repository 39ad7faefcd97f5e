// Stands in for the host's FormView: the view of an input form, a TabControl of Tabs over a FormViewModelBase.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure
{
    public class FormView : UserControl
    {
    }
}
