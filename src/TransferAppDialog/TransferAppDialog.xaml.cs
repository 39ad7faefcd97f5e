using System.Windows;
using System.Windows.Controls;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Resources.Localization;

namespace BelneLia.EDR.Components.UtilityForms.TransferAppDialog {
    /// <summary>
    /// Interaction logic for TransferApp.xaml
    /// </summary>
    public partial class TransferAppDialog : Window {
        /// <summary>
        /// Result of the dialog; None means the window closed without any button choosing an
        /// option.
        /// </summary>
        public enum TransferSettings {
            None,
            Transfer,
            CleanTransfer,
            AddNew,
            LoadExisting
        };
        public TransferSettings Setting { get; private set; }
        /// <summary>
        /// Shows itself modally from the constructor, so Setting already holds the user's choice
        /// once construction returns.
        /// </summary>
        public TransferAppDialog(string source, string target, bool canAdd, bool canLoad = false) {
            InitializeComponent();

            //Adjust UI based on compatibility
            ConfigureDialog(source, target, canLoad);
            if (!canAdd) {
                this.AddNew.Visibility = Visibility.Hidden;
                //adjust left and right margins for Transfer button so that text veritcal aligned with checkbox
                Grid.SetColumnSpan(this.Transfer, 2);

                // Outside the Teams/Tasc pair the cleanup checkbox is shown but starts disabled;
                // radTransfer_Checked enables it again when Transfer is picked.
                if (source != "Teams" && target != "Tasc") {
                    this.CleanUpCheckBox.Visibility = Visibility.Visible;
                    this.CleanUpCheckboxContent.Text = string.Format(ShellApp.checkbox_Cleanup, ApplicationNames.ApplicationNameMap[target]);
                    this.CleanUpCheckBox.IsEnabled = false;
                }
            }
            //adjust for transfer dialog, user cannot load without compatibility message
            if (canLoad) {
                // With canLoad the radio buttons and the OK button replace the separate Transfer
                // and Add New buttons.
                this.TranserType.Visibility = Visibility.Visible;
                this.OK.Visibility = Visibility.Visible;
                this.buttons.Visibility = Visibility.Hidden;
            }
            else {
                this.TranserType.Visibility = Visibility.Hidden;
                this.OK.Visibility = Visibility.Hidden;
                // Without canLoad the checkbox is enabled here, which overrides the disabled state
                // set in the !canAdd branch above.
                this.buttons.Visibility = Visibility.Visible;
                //Cleanup Checkbox always enabled
                this.CleanUpCheckBox.IsEnabled = true;
            }

            // Owner must be set before ShowDialog so the dialog stays on top of and centred over
            // the main window.
            this.Owner = Application.Current.MainWindow;

            //Callees will need the selection back
            Setting = TransferSettings.None;
            // Blocks until Close is called from one of the button handlers or the window is
            // closed.
            ShowDialog();
        }

        /// <summary>
        /// Configure dialog text
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private void ConfigureDialog(string source, string target, bool canLoad) {
            // The Teams/Tasc pair in either direction gets its own text whatever canLoad is; the
            // target name must be a key of ApplicationNameMap or the lookup throws.
            if ((source == "Tasc" && target == "Teams")
                || (source == "Teams" && target == "Tasc")) {
                this.WindowText.Text = string.Format(ShellApp.tb_TeamsTascChangeModelDialog, ApplicationNames.ApplicationNameMap[target]);
            }
            else {
                if (!canLoad) {
                    this.WindowText.Text = string.Format(ShellApp.tb_ChangeModelDialog1, ApplicationNames.ApplicationNameMap[target]);
                    return;
                }
                this.WindowText.Text = string.Format(ShellApp.tb_ChangeModelDialog, ApplicationNames.ApplicationNameMap[target]);
            }
        }

        /// <summary>
        /// Close on OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClicked(object sender, RoutedEventArgs e) {
            // A checked cleanup box gives CleanTransfer only while it is enabled, that is while
            // Transfer is the chosen radio button.
            if (CleanUpCheckBox.IsChecked.Value && CleanUpCheckBox.IsEnabled) {
                Setting = TransferSettings.CleanTransfer;
            }
            else {
                // If no radio button is checked, Setting stays None.
                if (this.radTransfer.IsChecked.HasValue && this.radTransfer.IsChecked.Value)
                    this.Setting = TransferSettings.Transfer;
                else if (this.radCreate.IsChecked.HasValue && this.radCreate.IsChecked.Value)
                    this.Setting = TransferSettings.AddNew;
                else if (this.radLoad.IsChecked.HasValue && this.radLoad.IsChecked.Value)
                    this.Setting = TransferSettings.LoadExisting;
            }
            Close();
        }

        /// <summary>
        ///  Transfer Button Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransferClicked(object sender, RoutedEventArgs e) {
            if (CleanUpCheckBox.IsChecked.Value) {
                Setting = TransferSettings.CleanTransfer;
            }
            else {
                Setting = TransferSettings.Transfer;
            }
            Close();
        }

        /// <summary>
        /// Add new model clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddNewClicked(object sender, RoutedEventArgs e) {
            Setting = TransferSettings.AddNew;
            Close();
        }

        /// <summary>
        /// The cleanup option is only enabled while Transfer is the selected radio button.
        /// </summary>
        private void radTransfer_Checked(object sender, RoutedEventArgs e) {
            if (this.radTransfer.IsChecked.HasValue && this.radTransfer.IsChecked.Value)
                this.CleanUpCheckBox.IsEnabled = true;
            else if (!this.radTransfer.IsChecked.HasValue || !this.radTransfer.IsChecked.Value)
                this.CleanUpCheckBox.IsEnabled = false;
        }
    }
}
