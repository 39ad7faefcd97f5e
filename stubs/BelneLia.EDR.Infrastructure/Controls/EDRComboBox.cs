// Stands in for the host's EDRComboBox: the combo box of an EDRComboBoxViewModel.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.CommonControls
{
    public class EDRComboBox : ComboBox
    {
    }
}
