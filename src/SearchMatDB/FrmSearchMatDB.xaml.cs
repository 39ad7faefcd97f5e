/*
 * Code-behind for the material search window. A double-click in either search list runs the view
 * model's Set command, and button and double-click handlers scroll the selected row into view. The
 * closing handler disposes the view model, and a size change resizes the results grid. The view
 * model is read from DataContext when the window loads, so it is only disposed if it was set by
 * then.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.EDR.Infrastructure.CommonTools;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch;
using System.ComponentModel;

namespace BelneLia.EDR.Components.UtilityForms.SearchMatDB
{
    /// <summary>
    /// Interaction logic for SearchMatDB.xaml
    /// </summary>
    public partial class FrmSearchMatDB : Window
    {
        private SearchMatDBViewModel SearchMatDBVM;

        public FrmSearchMatDB()
        {
            InitializeComponent();
            // The general list and the advanced list share one double-click handler, so a
            // double-click acts like pressing Set on either tab.
            CGeneralSearchGrid.lvwList.MouseDoubleClick += lvwList_MouseDoubleClick;
            cAdvancedSearch.lvwSelect.MouseDoubleClick += lvwList_MouseDoubleClick;
            this.setButton.Click += new RoutedEventHandler(setButton_Click);
            this.Loaded += new RoutedEventHandler(FrmSearchMatDB_Loaded);
            this.DataGridRow.SizeChanged += OnSizeChanged;            
        }

        void FrmSearchMatDB_Loaded(object sender, RoutedEventArgs e)
        {
            userDatabaseDataGrid.RowBackground = ColorManager.COLOR_AlternatingRowBackground_LightBlue;
            if (this.DataContext != null && this.DataContext is SearchMatDBViewModel)
            {
                SearchMatDBVM = this.DataContext as SearchMatDBViewModel;
            }
        }

        void setButton_Click(object sender, RoutedEventArgs e)
        {
            if (userDatabaseDataGrid.SelectedItem != null)
            {
                userDatabaseDataGrid.ScrollIntoView(userDatabaseDataGrid.SelectedItem);
            }   
        }

        void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            if (CGeneralSearchGrid.lvwList.SelectedItem != null)
            {
                CGeneralSearchGrid.lvwList.ScrollIntoView(CGeneralSearchGrid.lvwList.SelectedItem);
            }
        }

        void lvwList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reads DataContext on each call rather than the field cached at load, so it still
            // works if the view model was set after loading.
            SearchMatDBViewModel vm = this.DataContext as SearchMatDBViewModel;
            if (vm == null)
                return;
            // Set runs only when its command allows it; the updated row is then scrolled into
            // view.
            if (vm.SetCommand.CanExecute(null))
                vm.SetCommand.Execute(null);
            if (userDatabaseDataGrid.SelectedItem != null)
            {
                userDatabaseDataGrid.ScrollIntoView(userDatabaseDataGrid.SelectedItem);
            }
           
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
           Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
           Close();
        }
        /// <summary>
        /// Takes CancelEventArgs like a window-closing handler and disposes the view model cached
        /// at load, if there is one.
        /// </summary>
        private void red_X_close(object sender, CancelEventArgs e)
        {
            if(SearchMatDBVM !=null)
            {
                SearchMatDBVM.Dispose();
            }       
        }

        /// <summary>
        /// Keeps the grid 10 shorter and 120 narrower than the resized element; a size at or below
        /// those margins leaves that dimension unchanged. Example: a new size of 500 wide by 300
        /// high gives a grid of 380 by 290.
        /// </summary>
        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {           
            if (e.NewSize.Height > 10)
            {
                userDatabaseDataGrid.Height = e.NewSize.Height - 10;
            }
            if (e.NewSize.Width > 120)
            {
                userDatabaseDataGrid.Width = e.NewSize.Width - 120;
            }            
        }
    }
}
