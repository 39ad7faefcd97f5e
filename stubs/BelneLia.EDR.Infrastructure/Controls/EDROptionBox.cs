// Stands in for the host's EDROptionBox: the option buttons of the EDROptionBoxViewModel in its DataContext.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.CommonControls
{
    public class EDROptionBox : ItemsControl
    {
    }
}
