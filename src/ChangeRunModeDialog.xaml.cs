/*
 * Modal run-mode choice dialog: the constructor shows it and returns only after it closes, so
 * callers read Setting from the new object. In design mode it shows the Update panel with
 * mode-specific wording, and otherwise the Configure panel. Setting stays None when the window
 * closes without a button being pressed.
 */
using System.Globalization;
using System.Windows;
using BelneLia.EDR.Resources.Localization;

namespace BelneLia.EDR.Components.UtilityForms
{
    public partial class ChangeRunModeDialog
    {
        private readonly string _mode = string.Empty;
        public enum RunModeSetting { None, Current, New }

        public RunModeSetting Setting { get; private set; }

        /// <summary>
        /// ConfigureDialog needs the named controls that InitializeComponent creates, and
        /// ShowDialog comes last because it blocks until the window closes.
        /// </summary>
        public ChangeRunModeDialog(string mode, bool design)
        {
            _mode = mode;
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            ConfigureDialog(mode, design);
            ShowDialog();
        }
        /// <summary>
        /// Inserts the mode given to the constructor as format argument zero of the localized text.
        /// </summary>
        public string Mode => string.Format(ShellApp.tb_ChangeModeText, _mode);
        private void ConfigureDialog(string mode, bool design)
        {
            if (design)
            {
                // Culture-independent, case-insensitive substring test: "New simulation case"
                // picks the simulation label, and any mode without that word picks the rating
                // label.
                if (CultureInfo.InvariantCulture.CompareInfo.IndexOf(mode, "Simulation", CompareOptions.IgnoreCase) > -1)
                {
                    NewButton.Content = ShellApp.btn_NewSimulation;
                }
                else
                {
                    NewButton.Content = ShellApp.btn_NewRating;
                }

                WindowText.Text = Mode;
                Configure.Visibility = Visibility.Hidden;
                Update.Visibility = Visibility.Visible;
                return;
            }

            WindowText.Text = ShellApp.tb_ConfigureModeText;
            Update.Visibility = Visibility.Hidden;
            Configure.Visibility = Visibility.Visible;
        }

        private void CurrentClicked(object sender, RoutedEventArgs e)
        {
            Setting = RunModeSetting.Current;
            Close();
        }

        private void RatingClicked(object sender, RoutedEventArgs e)
        {
            Setting = RunModeSetting.New;
            Close();
        }

        /// <summary>
        /// Reports New, as RatingClicked does.
        /// </summary>
        private void ChangeClicked(object sender, RoutedEventArgs e)
        {
            Setting = RunModeSetting.New;
            Close();
        }

    }
}
