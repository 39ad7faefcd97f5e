/*
 * Code-behind for the enhancement search window, which works through a SearchEnhancementsViewModel
 * set as its DataContext. The shell and tube radio buttons stay in step with the view model's
 * SelectedSide in both directions. The name box is focused for edits and adds, and closing the
 * window disposes the view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    /// <summary>
    /// Interaction logic for FrmSearchEnhancements.xaml
    /// </summary>
    public partial class FrmSearchEnhancements
    {
        private int rowHeaderId;
        public FrmSearchEnhancements()
        {
            InitializeComponent();
            Loaded += FrmSearchEnhancements_Loaded;
            Closing += FrmSearchEnhancements_Closing;
        }

        private void FrmSearchEnhancements_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (this.DataContext as SearchEnhancementsViewModel)?.Dispose();
        }

        /// <summary>
        /// Shows the view model's side on the radio buttons and clears both for any other side.
        /// Checking a button raises its Checked handler, which writes the same side back to the
        /// view model.
        /// </summary>
        private void FrmSearchEnhancements_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }
            var _viewModel = this.DataContext as SearchEnhancementsViewModel;
            if (_viewModel == null)
            {
                return;
            }

            if (_viewModel.SelectedSide == ExchangerSide.Shell)
            {
                RbtnShellSide.IsChecked = true;
                RbtnTubeSide.IsChecked = false;
            }
            else if (_viewModel.SelectedSide == ExchangerSide.Tube)
            {
                RbtnTubeSide.IsChecked = true;
                RbtnShellSide.IsChecked = false;
            }
            else
            {
                RbtnShellSide.IsChecked = false;
                RbtnTubeSide.IsChecked = false;
            }
        }

        /// <summary>
        /// Selects the whole name so typing replaces it, then moves keyboard focus to the box.
        /// </summary>
        private void FocusName()
        {
            txtEnhanementName.SelectAll();
            txtEnhanementName.Focus();
        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            FocusName();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            FocusName();
        }

        private void btnUpdateInput_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult reports acceptance to the caller that opened the window with
            // ShowDialog.
            DialogResult = true;
            Close();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SearchEnhancementsViewModel).SetSelectedItem();
        }

        /// <summary>
        /// Both radio handlers return quietly when the DataContext is missing or is of another
        /// type.
        /// </summary>
        private void RbtnShellSide_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }
            var _viewModel = this.DataContext as SearchEnhancementsViewModel;
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.SelectedSide = ExchangerSide.Shell;
        }

        private void RbtnTubeSide_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }
            var _viewModel = this.DataContext as SearchEnhancementsViewModel;
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.SelectedSide = ExchangerSide.Tube;
        }
    }
}
