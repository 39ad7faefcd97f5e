/*
 * Modal prompt asking for a value, with a checkbox to abort the calculation instead. The window
 * closes only when a value was confirmed with OK or the abort box is checked.
 */
using System.Windows;
using System.ComponentModel;

namespace BelneLia.EDR.Components.UtilityForms.TeamsCustMat
{
    /// <summary>
    /// Interaction logic for frmTeamsEditDlg.xaml
    /// </summary>
    public partial class frmTeamsEditDlg : Window
    {
        #region "Internal editor Vars"

        //keeps track of whether we should close since we specified the values correctly
        private bool forceClose;

        #endregion "Internal editor Vars"


        public string CaptionAbortCalculation = BelneLia.EDR.Resources.Localization.UtilityForms.lbl_AbortCalculation;
        public frmTeamsEditDlg(string editText)
        {
            InitializeComponent();
            this.editText.Content = editText;
            checkText.Content = CaptionAbortCalculation;
            this.Closing += frmTeamsEditDlg_Closing;
        }

        /// <summary>
        /// forceClose is set only by btnOK_Click, so any other way of closing, such as the title
        /// bar, is cancelled with the message unless the abort box is checked, even if text was
        /// typed.
        /// </summary>
        private void frmTeamsEditDlg_Closing(object sender, CancelEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(editValue.Text) || !forceClose)
            {
                if (checkBox.IsChecked == false)
                {
                    System.Windows.MessageBox.Show("You must enter a number", "Aspen EDR", MessageBoxButton.OK);
                    e.Cancel = true;
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Text made only of white space counts as empty here and in the Closing handler.
            if (!string.IsNullOrWhiteSpace(editValue.Text) || checkBox.IsChecked == true)
            {
                forceClose = true;
                DialogResult = true;
            } else if (checkBox.IsChecked == false)
            {
                System.Windows.MessageBox.Show("You must enter a number", "Aspen EDR", MessageBoxButton.OK);
            }
        }
    }
}
