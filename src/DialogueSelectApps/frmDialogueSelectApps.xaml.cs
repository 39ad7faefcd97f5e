/*
 * Lets the user choose which apps an IATVService should open. The constructor maps fixed app keys
 * to checkboxes and clears IsSelectedForOpen on every mapped app already loaded. It then bolds the
 * checkboxes of loaded apps and enables OK only while at least one box is checked. OK loads any
 * checked app that is missing and flags each checked app for opening. Double-clicking an app
 * control does the same for that one app and closes at once. SetApp and SetCheckBox simply hold
 * the last app or checkbox handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ATVInterfacesVB;
using Unity;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.EDR.Components.UtilityForms.DialogueSelectApps
{
    public partial class FrmDialogueSelectApps
    {
        public IATVService Service;
        public IATVApp SetApp;
        public CheckBox SetCheckBox;
        public Dictionary<string, CheckBox> CheckBoxDictionary = new Dictionary<string, CheckBox>();
        public IUnityContainer UnityContainer;

        public FrmDialogueSelectApps(IATVService service, IUnityContainer container)
        {
            UnityContainer = container;
            Service = service;

            // TryFindResource returns null when the resource is absent, and the as cast then
            // leaves Style null rather than throwing.
            this.Style = Application.Current.TryFindResource("BaseDialogStyleNoAnimation") as Style;

            InitializeComponent();
            // The dictionary must exist before the three calls below, since each of them reads it.
            CreateCheckBoxDictionary();

            // Clearing first means only apps chosen in this dialog end up flagged for opening; a
            // Cancel still leaves them cleared.
            DoNotOpenApps();
            CheckAvailApps();
            EnableOKButton();
        }

        private void DoNotOpenApps()
        {
            foreach (var item in CheckBoxDictionary)
            {
                if (Service.Apps.ContainsKey(item.Key))
                {
                    SetApp = Service.Apps[item.Key];
                    SetApp.IsSelectedForOpen = false;
                }
            }
        }

        private void CreateCheckBoxDictionary()
        {
            // These keys are the names looked up in Service.Apps and passed to LoadNewApp, and Add
            // throws on a duplicate key.
            CheckBoxDictionary.Add("Tasc", TascCheckBox);
            CheckBoxDictionary.Add("Teams", TeamsCheckBox);
            CheckBoxDictionary.Add("ResearchNetwork", ResearchNetworkCheckBox);
            CheckBoxDictionary.Add("Acol", AcolCheckBox);
            CheckBoxDictionary.Add("Fire", FireCheckBox);
            CheckBoxDictionary.Add("Aple", ApleCheckBox);
            CheckBoxDictionary.Add("PlateFin", PlateFinCheckBox);
            CheckBoxDictionary.Add("Teamsc", TeamscCheckBox);
            CheckBoxDictionary.Add("Ensea", EnseaCheckBox);
            CheckBoxDictionary.Add("Qchex", QchexCheckBox);
            CheckBoxDictionary.Add("Props", PropsCheckBox);
            CheckBoxDictionary.Add("Metals", MetalsCheckBox);
            CheckBoxDictionary.Add("CoilWound", CoilWoundCheckBox);
        }

        private void CheckBoxClicked(object sender, RoutedEventArgs e)
        {
            EnableOKButton();
        }

        private void App_DoubleClicked(object sender, EventArgs e)
        {
            // The control's Tag string is the app key, and a missing app is loaded before it is
            // indexed below.
            var appName = (sender as UserControl).Tag as string;

            if (!Service.Apps.ContainsKey(appName))
            {
                Service.LoadNewApp(appName, Service.Language, (int) Service.DefaultUnits);
            }

            SetApp = Service.Apps[appName];

            SetApp.IsSelectedForOpen = true;

            this.Close();
        }

        private void CheckAvailApps()
        {
            foreach (var item in Service.Apps)
            {
                // UTILITIES has no entry in the dictionary, and MakeCheckBoxBold looks keys up
                // with the indexer.
                if (item.Key != "UTILITIES")
                {
                    MakeCheckBoxBold(item.Key);
                }
            }
        }

        private void MakeCheckBoxBold(string Key)
        {
            SetCheckBox = CheckBoxDictionary[Key];
            SetCheckBox.FontWeight = FontWeights.Bold;
        }

        private void EnableOKButton()
        {
            // OK is enabled when at least one box is checked. For example, one checked box out of
            // thirteen gives a count of 1, which enables OK.
            if (CheckBoxDictionary.Values.Where(x => x.IsChecked.Value).Count() > 0)
            {
                btnOK.IsEnabled = true;
            }
            else
            {
                btnOK.IsEnabled = false;
            }
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            SetSelectedAppInfo();
            this.Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SetSelectedAppInfo()
        {
            // This is used for multiple selecting apps

            foreach (var item in CheckBoxDictionary)
            {
                if (item.Value.IsChecked.Value)
                {
                    // Loading first guarantees that the indexer on the next line finds the key.
                    if (!Service.Apps.ContainsKey(item.Key))
                    {
                        Service.LoadNewApp(item.Key, Service.Language, (int) Service.DefaultUnits);
                    }

                    SetApp = Service.Apps[item.Key];
                    // Only checked boxes reach this line, so the value is true here, and unchecked
                    // apps keep the false set by DoNotOpenApps.
                    SetApp.IsSelectedForOpen = item.Value.IsChecked.Value;
                }
            }
        }
    }
}
