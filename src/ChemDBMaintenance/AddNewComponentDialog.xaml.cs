/*
 * A modal dialog that asks for a new name. Add returns a DialogResult of true only when the
 * txtNewName box holds text, Cancel always returns false, and both buttons close the window.
 */
using System;
using System.Windows;

namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    /// <summary>
    /// Interaction logic for AddNewComponentDialog.xaml
    /// </summary>
    public partial class AddNewComponentDialog : Window
    {
        public AddNewComponentDialog()
        {
            InitializeComponent();
            // The window is its own binding source, so XAML bindings resolve against its
            // properties, such as NewName.
            DataContext = this;
        }

        #region Control Action

        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            // An empty or null text box is treated like Cancel, so the caller sees false and knows
            // no name was given.
            if (String.IsNullOrEmpty(txtNewName.Text))
            {
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }
            Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        #endregion

        #region Properties
        public String NewName
        {
            get;
            set;
        }
        #endregion

    }
}
