// Stands in for the host's EDRApplicationMenuCheckBox: a check box of the "new" menu for one application.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.ApplicationMenuControls
{
    public class EDRApplicationMenuCheckBox : CheckBox
    {
        public new bool IsChecked
        {
            get { return base.IsChecked == true; }
            set { base.IsChecked = value; }
        }

        public string Parameter { get; set; }
    }
}
