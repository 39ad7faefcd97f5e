/*
 * Code-behind for a window with an available list and a selected list. Double-clicks are forwarded
 * to the view model's add and remove commands, and each list keeps its selected item scrolled into
 * view. Focus changes tell the view model which list is active so it can refresh its up/down
 * state. The view model is read from DataContext each time, and any handler that needs it returns
 * early when it is not a CustRecapViewModel. OK runs OkCommand, sets OkClicked and closes, while
 * Cancel only closes, so callers read OkClicked after the window closes.
 */
using BelneLia.EDR.Components.ExcelSheet;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelneLia.EDR.Components.UtilityForms.CustRecap
{
    /// <summary>
    /// Interaction logic for CustRecapView.xaml
    /// </summary>
    public partial class CustRecapView : Window
    {
        /// <summary>
        /// Only cmdOK_Click sets this, so a Cancel click or any other way of closing the window
        /// leaves it false.
        /// </summary>
        public bool OkClicked = false;
        
        public CustRecapView()
        {
            InitializeComponent();
            // These hookups must follow InitializeComponent, because that call is what assigns the
            // list fields.
            lstAvailable.GotFocus += new RoutedEventHandler(lstAvailable_GotFocus);
            lstSelected.GotFocus += new RoutedEventHandler(lstSelected_GotFocus);
            lstSelected.SelectionChanged += new SelectionChangedEventHandler(lstSelected_SelectionChanged);
            lstAvailable.SelectionChanged += new SelectionChangedEventHandler(lstAvailable_SelectionChanged);
        }

        private void lstAvailable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CustRecapViewModel vm = this.DataContext as CustRecapViewModel;
            if (vm == null) return;

            // Execute runs only when the command allows it, so a double-click the command rejects
            // is ignored.
            if (vm.AddCommand.CanExecute(null))
            {
                vm.AddCommand.Execute(null);
            }   
        }

        private void lstSelected_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CustRecapViewModel vm = this.DataContext as CustRecapViewModel;
            if (vm == null) return;

            if (vm.RemoveCommand.CanExecute(null))
            {
                vm.RemoveCommand.Execute(null);
            }
        }

        private void lstSelected_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also fires when the selection is cleared, so a null item must not
            // be passed to ScrollIntoView.
            if (lstSelected.SelectedItem != null)
            lstSelected.ScrollIntoView(lstSelected.SelectedItem);
        }

        private void lstSelected_GotFocus(object sender, RoutedEventArgs e)
        {
            CustRecapViewModel vm = this.DataContext as CustRecapViewModel;
            if (vm == null) return;

            // SourceListGotFocus is true while the available list is active, and the refresh runs
            // only when that flag flips. For example, focusing available, then selected, then
            // selected again gives two refreshes, not three.
            if (vm.SourceListGotFocus == true)
            {
                vm.SourceListGotFocus = false;
                vm.UpDownStatueAfterGotFocus();
            }
        }

        private void lstAvailable_GotFocus(object sender, RoutedEventArgs e)
        {
            CustRecapViewModel vm = this.DataContext as CustRecapViewModel;
            if (vm == null) return;

            if (vm.SourceListGotFocus == false)
            {
                vm.SourceListGotFocus = true;
                vm.UpDownStatueAfterGotFocus();
            }
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            CustRecapViewModel vm = this.DataContext as CustRecapViewModel;
            // OkCommand runs before the window closes; without a view model the window still
            // closes with OkClicked set.
            if (vm != null) vm.OkCommand.Execute(null);
            OkClicked = true;
            this.Close();
        }

        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void lstAvailable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstAvailable.SelectedItem != null)
            lstAvailable.ScrollIntoView(lstAvailable.SelectedItem);
        }
    }
}
