/*
 * Code-behind for the material spec dialog; OK and Cancel set DialogResult, which closes the modal
 * window and decides what ShowDialog returns.
 */
using System.Windows;

namespace BelneLia.EDR.Components.UtilityForms.TeamsCustMat
{
    /// <summary>
    /// Interaction logic for frmTeamsCustMat.xaml
    /// </summary>
    public partial class frmTeamsCustMat : Window
    {
        public frmTeamsCustMat()
        {
            InitializeComponent();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
