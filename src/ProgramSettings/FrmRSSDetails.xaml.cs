/*
 * Dialog for entering the name and link of one RSS feed, titled as new or edit by the constructor
 * flag. Before showing it, the caller assigns both feed collections and, when editing, the current
 * name in strName. OK runs ValidateRSSfeed, and only on success copies the trimmed text to strName
 * and strLink and closes with DialogResult true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BelneLia.EDR.Components.UtilityForms.ProgramSettings;

namespace BelneLia.EDR.Components.UtilityForms.ProgramSettings
{
    /// <summary>
    /// Interaction logic for FrmRSSdetails.xaml
    /// </summary>
    public partial class FrmRSSdetails : Window
    {
        /// <summary>
        /// Searched for name clashes together with SelRSSFeeds, so both must be set before OK
        /// whenever the entered name differs from strName.
        /// </summary>
        public ObservableCollection<ProgSettingsViewModel.RSSFeed> AvaRSSFeeds;
        public ObservableCollection<ProgSettingsViewModel.RSSFeed> SelRSSFeeds;
        /// <summary>
        /// On entry this holds the name being edited, or null for a new feed; after a true result
        /// it holds the accepted trimmed name.
        /// </summary>
        public string strName { get; set; }
        public string strLink { get; set; }

        public FrmRSSdetails(bool isNew)
            : base()
        {
            InitializeComponent();
            this.Title = (isNew) ? BelneLia.EDR.Resources.Localization.ProgramSettings.title_New : BelneLia.EDR.Resources.Localization.ProgramSettings.title_Edit;
            txtName.Focus();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateRSSfeed())
            {
                return;
            }

            // The text is returned trimmed, as validation checked it.
            strName = txtName.Text.Trim();
            strLink = txtLink.Text.Trim();
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private bool ValidateRSSfeed()
        {
            // Make sure Name is valid
            string strUserEntry = txtName.Text.Trim();
            if (string.IsNullOrEmpty(strUserEntry))
            {
                MessageBox.Show(BelneLia.EDR.Resources.Localization.ProgramSettings.msg_SpecifyName, BelneLia.EDR.Resources.Localization.ProgramSettings.msg_Caption);
                txtName.Focus();
                return false;
            }

            // An edited feed that keeps its name skips the duplicate search, which would otherwise
            // find the feed itself. For a new feed strName is null, so the search always runs.
            if (!strUserEntry.Equals(this.strName))
            {
                int intDuplicates = AvaRSSFeeds.Where(e => e.Name == strUserEntry).Count() +
                                    SelRSSFeeds.Where(e => e.Name == strUserEntry).Count();
                if (intDuplicates > 0)
                {
                    MessageBox.Show(string.Format(BelneLia.EDR.Resources.Localization.ProgramSettings.msg_NameRepeat, strUserEntry), BelneLia.EDR.Resources.Localization.ProgramSettings.msg_Caption);
                    txtName.Focus();
                    return false;
                }
            }

            // Make sure URL is valid
            string strLink = txtLink.Text.Trim();
            if (string.IsNullOrEmpty(strLink))
            {
                MessageBox.Show(BelneLia.EDR.Resources.Localization.ProgramSettings.msg_SpecifyURL, BelneLia.EDR.Resources.Localization.ProgramSettings.msg_Caption);
                txtLink.Focus();
                return false;
            }
            if (!strLink.StartsWith("http", StringComparison.OrdinalIgnoreCase) || !(strLink.Contains("://") || strLink.Contains(":\\")))
            {
                MessageBox.Show(BelneLia.EDR.Resources.Localization.ProgramSettings.msg_URLValid, BelneLia.EDR.Resources.Localization.ProgramSettings.msg_Caption);
                txtLink.Focus();
                return false;
            }

            return true;
        }
    }
}
