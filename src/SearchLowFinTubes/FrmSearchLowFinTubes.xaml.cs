/*
 * Code-behind for a dialog whose grid gets its row colour, hidden row headers and a slightly wider
 * first column once loaded, and whose OK button closes it with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using BelneLia.EDR.Infrastructure.CommonTools;


namespace BelneLia.EDR.Components.UtilityForms.SearchLowFinTubes
{
    /// <summary>
    /// Interaction logic for FrmSearchLowFinTubes.xaml
    /// </summary>
    public partial class FrmSearchLowFinTubes : Window
    {
        public FrmSearchLowFinTubes()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FrmSearchLowFinTubes_Loaded);

            
        }

        void FrmSearchLowFinTubes_Loaded(object sender, RoutedEventArgs e)
        {        
            mainGrid.RowBackground = ColorManager.COLOR_AlternatingRowBackground_LightBlue;            
            if (mainGrid != null && mainGrid.Columns != null && mainGrid.Columns.Count > 0 && mainGrid.Columns[0] != null)
            {
                // Adds one to the first column's current width value, so 80 becomes 81; the guard
                // skips a grid that has no columns.
                mainGrid.Columns[0].Width = mainGrid.Columns[0].Width.Value + 1;
            }
        }

        private void mainGrid_rowLoading(object sender, DataGridRowEventArgs e)
        {
            mainGrid.RowHeaderWidth = 0;            
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult lets a ShowDialog caller read true, and Close then ends the
            // dialog.
            DialogResult = true;
            Close();
        }
    }
}
