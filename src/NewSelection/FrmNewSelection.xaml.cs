/*
 * Shows a dialog of menu checkboxes that can be cancelled or, on a double-click, can create new
 * items at once through the view model's create method. The dialog closes either way.
 */
using System.Windows;
using System.Windows.Controls;
using BelneLia.EDR.Infrastructure.ApplicationMenuControls;
using BelneLia.Visualisation.Controls.Support.Commands;

#nullable enable
namespace BelneLia.EDR.Components.UtilityForms.NewSelection
{
    /// <summary>
    /// Interaction logic for FrmNewSelection.xaml
    /// </summary>
    public partial class FrmNewSelection : Window
    {
        public FrmNewSelection()
        {
            // TryFindResource gives null if the style is missing, and the window then keeps no
            // style rather than throwing; the style is set before InitializeComponent.
            this.Style = Application.Current.TryFindResource("BaseDialogStyleNoAnimation") as Style;
            this.InitializeComponent();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OncbxDoubleClicked(object sender, RoutedEventArgs e)
        {
            // The double-clicked box is checked first, so the panel sent on below holds at least
            // that one checked box.
            EDRApplicationMenuCheckBox? theItem = sender as EDRApplicationMenuCheckBox;
            if (theItem is not null)
            {
                theItem.IsChecked = true;
            }

            NewSelectionViewModel? viewModel = this.DataContext as NewSelectionViewModel;
            if (viewModel is not null)
            {
                // This calls the method directly, skipping the command's can-execute check;
                // without a NewSelectionViewModel as DataContext the window stays open.
                viewModel.ExecuteCreateCommand(NewApplicationMenuCheckBoxes);
                this.Close();
                e.Handled = true;
            }
        }
    }
}
