/*
 * Drives a settings window whose pages are stacked grids, with a list box choosing which grid is
 * visible and handlers keeping two numeric text fields in range. The constructor registers the
 * pages in list order and seeds the last accepted temperature-point count from configuration,
 * which the import-field handlers fall back to on invalid input.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelneLia.EDR.Components.UtilityForms.ProgramSettings
{
    /// <summary>
    /// Interaction logic for FrmProgSettings.xaml
    /// </summary>
    public partial class FrmProgSettings : Window
    {
        /// <summary>
        /// Index into _tabItems of the page now shown, kept in step with lstOption by the selection
        /// handler.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Last accepted temperature-point count, always 3 to 24, restored when an entry is
        /// rejected.
        /// </summary>
        private int prevNumPoints;
        private readonly List<Grid> _tabItems = new List<Grid>();

        /// <summary>
        /// Constructor
        /// </summary>
        public FrmProgSettings()
        {
            InitializeComponent();
            upDownMinites.BuddyControl = txtMinites;

            // Add order must match the list box items, because the selected index picks the grid
            // directly.
            _tabItems.Add(tabGeneral);
            _tabItems.Add(tabUIOptions1);
            _tabItems.Add(tabUIOptions2);
            _tabItems.Add(tabHeadingDrawing);
            _tabItems.Add(tabFiles);
            _tabItems.Add(tabExecution);
            _tabItems.Add(tabAdvanced);

            // Both start at 0, so the selection handler sees no change and the first page stays as
            // laid out.
            _currentIndex = 0;
            lstOption.SelectedIndex = 0;

            int numTempPoints = Configuration.ConfigHelper.GetConfigHeper().SettingsSection.Settings.InitialImportPropPoints;

            // A configured value outside 3 to 24, such as 30, is replaced by 12.
            if ((numTempPoints < 3) || (numTempPoints > 24))
            {
                numTempPoints = 12;
            }

            prevNumPoints = numTempPoints;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void lstOption_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstOption.SelectedIndex != _currentIndex)
            {
                // Hiding the old grid first keeps only one page visible, and the scroll reset
                // opens the new page at its top.
                _tabItems[_currentIndex].Visibility = Visibility.Collapsed;
                scrUserControl.ScrollToHome();
                _tabItems[lstOption.SelectedIndex].Visibility = Visibility.Visible;
                _currentIndex = lstOption.SelectedIndex;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only top-row digits, keypad digits and Backspace get through, because marking other
            // keys handled drops them.
            if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) && e.Key != Key.Back)
            {
                e.Handled = true;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var strUserValue = (sender as TextBox).Text.Trim();
            int tempValue = 0;

            bool bConvert = Int32.TryParse(strUserValue, out tempValue);

            // Non-numbers, zero and values above 1440 revert to 60, so "1500" becomes "60" while
            // "90" stays.
            if ((!bConvert) || (tempValue > 1440) || (tempValue == 0))
            {
                (sender as TextBox).Text = "60";
            }
        }

        private void ImportTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var strUserValue = (sender as TextBox).Text.Trim();
            (sender as TextBox).Text = TrySetTextValue(strUserValue).ToString();
        }

        private int TrySetTextValue(string tryValue)
        {
            int retVal = prevNumPoints;
            int tempValue = 0;

            bool bConvert = int.TryParse(tryValue, out tempValue);

            if ((!bConvert) || (tempValue > 24) || (tempValue < 3))
            {
                MessageBox.Show("An invalid number of temperature points has been specified. The permitted range is 3 to 24.",
                    "Aspen EDR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return retVal;
            }

            // A valid entry becomes the fallback for later rejections.
            retVal = tempValue;
            prevNumPoints = tempValue;
            return retVal;
        }

        private void ImportTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the same check as losing focus and is marked handled so it goes no
            // further.
            if (e.Key == Key.Enter)
            {
                var strUserValue = (sender as TextBox).Text.Trim();
                (sender as TextBox).Text = TrySetTextValue(strUserValue).ToString();
                e.Handled = true;
            }
        }
    }
}
