/*
 * Connects the window's two search lists to the view model's add command and keeps the selected
 * row of the general search list or the user database grid scrolled into view. It closes itself
 * once loaded if the view model reports a database error. OK and Cancel both just close the
 * window, and neither sets a dialog result.
 */
using System.Windows;
using System.Windows.Forms;


using BelneLia.EDR.Infrastructure.CommonTools;
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB
{
    /// <summary>
    /// Interaction logic for FrmFreqUseMatDB.xaml
    /// </summary>
    public partial class FrmFreqUseMatDB : Window
    {
        public FrmFreqUseMatDB()
        {
            InitializeComponent();
            

            // Both search lists share one double-click handler, so a double-click in either list
            // runs the same add step.
            this.CGeneralSearchGrid.lvwList.MouseDoubleClick += new MouseButtonEventHandler(lvwList_MouseDoubleClick);
            this.cAdvancedSearch.lvwSelect.MouseDoubleClick += new MouseButtonEventHandler(lvwList_MouseDoubleClick);

            this.addButton.Click += new RoutedEventHandler(addButton_Click);
            this.Loaded += new RoutedEventHandler(FreqUseMatDB_Loaded);
        }



        void FreqUseMatDB_Loaded(object sender, RoutedEventArgs e)
        {
            this.userDatabaseDataGrid.RowBackground = ColorManager.COLOR_AlternatingRowBackground_LightBlue;
            FreqUseMatDBViewModel vm = this.DataContext as FreqUseMatDBViewModel;
            // If DataContext is not a FreqUseMatDBViewModel, no check is made and the window stays
            // open.
            if(vm!=null && vm.DatabaseError)
            {
                this.Close();
            }

        }

        void addButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.userDatabaseDataGrid.SelectedItem != null)
            {
                this.userDatabaseDataGrid.ScrollIntoView(this.userDatabaseDataGrid.SelectedItem);
            }
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.CGeneralSearchGrid.lvwList.SelectedItem != null)
            {
                this.CGeneralSearchGrid.lvwList.ScrollIntoView(this.CGeneralSearchGrid.lvwList.SelectedItem);
            }
        }

        void lvwList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FreqUseMatDBViewModel vm = this.DataContext as FreqUseMatDBViewModel;
            if (vm == null)
                return;

            // CanExecute is checked first, so a double-click does nothing when the command
            // refuses.
            if (vm.AddCommand.CanExecute(null))
            {
                vm.AddCommand.Execute(null);
            }

            // The grid scrolls after Execute, so it shows whatever row is selected once the add
            // has run.
            if (this.userDatabaseDataGrid.SelectedItem != null)
            {
                this.userDatabaseDataGrid.ScrollIntoView(this.userDatabaseDataGrid.SelectedItem);
            }

        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
