/*
 * Modal dialog, shown and waited on in its constructor, that records Apply or Continue in Setting;
 * closing it without a button leaves None. Design mode shows the Update panel with fixed localized
 * text, and otherwise the Configure panel.
 */
using System.Windows;
using BelneLia.EDR.Resources.Localization;

namespace BelneLia.EDR.Components.UtilityForms
{
    public partial class SimulatorRunModeDialog
    {
        private string _mode = string.Empty;
        public enum RunModeSetting { None, Apply, Continue }
        public RunModeSetting Setting { get; private set; }

        public SimulatorRunModeDialog(string mode, bool design)
        {
            _mode = mode;
            InitializeComponent();
            // Owned by the main window, so it stays in front of it.
            Owner = Application.Current.MainWindow;
            ConfigureDialog(design);
            ShowDialog();
        }
        /// <summary>
        /// Format is given no arguments, so the mode passed to the constructor is not inserted.
        /// </summary>
        public string Mode => string.Format(ShellApp.tb_SimulatorChangeModeText);
        private void ConfigureDialog(bool design)
        {
            if (design)
            {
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
            Setting = RunModeSetting.Apply;
            Close();
        }

        /// <summary>
        /// Gives Continue, the same as ChangeClicked.
        /// </summary>
        private void RatingClicked(object sender, RoutedEventArgs e)
        {
            Setting = RunModeSetting.Continue;
            Close();
        }

        private void ChangeClicked(object sender, RoutedEventArgs e)
        {
            Setting = RunModeSetting.Continue;
            Close();
        }

    }
}
