using System.Windows;

namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    /// <summary>
    /// Interaction logic for HelpOnEquationDialog.xaml: the equation forms of the keys in ChemDBMaintenanceEqIndex.
    /// </summary>
    public partial class HelpOnEquationDialog : Window
    {
        public HelpOnEquationDialog()
        {
            InitializeComponent();
        }
    }
}
