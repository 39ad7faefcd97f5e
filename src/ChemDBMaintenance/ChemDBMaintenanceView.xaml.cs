/*
 * Window that binds to a ChemDBMaintenanceViewModel and passes list, search, combo-box and closing
 * events to it. The view model closes the window by raising CloseFormEvent, which the constructor
 * subscribes to and Window_Unloaded removes.
 */
using BelneLia.EDR.Infrastructure.CommonControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    /// <summary>
    /// Interaction logic for ChemDBMaintenanceView.xaml
    /// </summary>
    public partial class ChemDBMaintenanceView : Window
    {
        readonly ChemDBMaintenanceViewModel vm;
        public ChemDBMaintenanceView(ChemDBMaintenanceViewModel _vm)
        {
            InitializeComponent();
            vm = _vm;
            this.DataContext = _vm;
            vm.CloseFormEvent += new ChemDBMaintenanceViewModel.CloseFormEventHandler(vm_CloseFormEvent);

        }

        /// <summary>
        /// vm is set only after InitializeComponent, so a selection change raised while the XAML
        /// loads would find it null; the guard skips that case.
        /// </summary>
        private void lvwList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (vm == null)
                return;
            vm.lvwList_SelectedItemChanged();
        }
        void vm_CloseFormEvent()
        {
            this.Close();
        }

        private void lvwList_GotFocus(object sender, RoutedEventArgs e)
        {
            vm.LvwFocus = true;
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is true only during the search call and is not reset if SearchTextChanged
            // throws.
            vm.UserInputSearchTxt = true;
            ComponentInfo foundItem = vm.SearchTextChanged(((TextBox)sender).Text);
            if (foundItem != null)
            {
                // Brings the matched item into view; a null result leaves the list scroll position
                // unchanged.
                lvwList.ScrollIntoView(foundItem);
            }
            vm.UserInputSearchTxt = false;

        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            vm.CloseFormEvent -= new ChemDBMaintenanceViewModel.CloseFormEventHandler(vm_CloseFormEvent);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The view model decides whether closing may go ahead; if Close is false afterwards,
            // the close is cancelled and the window stays open.
            vm.CloseCommand.Execute("Closing");
            if (vm.Close == false)
                e.Cancel = true;
        }

        private void acmbVaryProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            vm.acmbVaryProperty_SelectionChanged(((ComboBox)sender).SelectedIndex);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The three grids are initialized only after the window's content has rendered.
            gridIDS.InitializeGridCtrl();
            gridFix.InitializeGridCtrl();
            gridVary.InitializeGridCtrl();
        }
    }
}
