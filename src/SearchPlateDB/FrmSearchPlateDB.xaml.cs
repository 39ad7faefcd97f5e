/*
 * Code-behind for the modal plate databank window: OK sets DialogResult to true and closes, while
 * Cancel just closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.EDR.Components.UtilityForms.SearchPlateDB
{
    public partial class FrmSearchPlateDB : Window
    {
        public FrmSearchPlateDB()
        {
            InitializeComponent();
        }

        #region Private Methods
        /// <summary>
        /// DialogResult stays unset here, so ShowDialog returns false.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        #endregion        
    }
}
