// Tests of the program settings: ProgSettingsViewModel over a service, settings file, databank and PDA files the test makes.
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.ProgramSettings;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    // ConfigHelper is one static instance: tests that set it run in this collection, one at a time.
    [Collection("ConfigHelper")]
    public class ProgSettingsViewModelTests
    {
        /// <summary>
        /// Each test gets its own folder, named by a new GUID, so one test's program, settings,
        /// custom and temp folders never meet another's.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _custom;
        private readonly ATVService _service;
        private readonly ATVApp _tasc;

        public ProgSettingsViewModelTests()
        {
            // In G_PROFIL the first line counts the heading lines that follow; after OK the saved
            // copy reads "2" and then two lines.
            string pda = Directory.CreateDirectory(Path.Combine(_root, "Program", "DAT", "PDA")).FullName;
            File.WriteAllLines(Path.Combine(pda, "G_PROFIL.PDA"), new[] { "1", "Old heading" });
            File.WriteAllLines(Path.Combine(pda, "G_COMPNA.PDA"), new[] { "3", "ACME", "Street 1", "", "2" });
            _custom = Directory.CreateDirectory(Path.Combine(_root, "Custom")).FullName;
            // Only rows whose middle column is 1 appear as result forms after "Current Form", so
            // 'Hidden' (0) is never offered.
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(_root, "Default.MDF"),
                "INSERT INTO NavTasc VALUES (1,1,'Summary'),(2,1,'Warnings'),(3,0,'Hidden');");
            // The Contains check means a font is added only once, even though this constructor
            // runs for every test; SelectedFont must be able to find "Courier New".
            foreach (string font in new[] { "Arial", "Courier New" })
            {
                if (!Fonts.SystemFontFamilies.Contains(new FontFamily(font)))
                    Fonts.SystemFontFamilies.Add(new FontFamily(font));
            }

            // DefaultUnits 2 shows as SelectedUOMIndex 1, and choosing index 2 stores 3, so the
            // index is the unit number less one. The second path is the temp folder that
            // ClearTempFiles empties.
            _service = new ATVService(Path.Combine(_root, "Program"), Path.Combine(_root, "Temp"))
            {
                AutoSave = 10, PrintFontName = "Courier New", DefaultUnits = 2, NozzleSizeSpecType = 2,
                ASMEMatYears = new[] { 0, 2019 }, ASMEMatYear = 2019, ASMEMatUnits = 1,
            };
            // The UTILITIES scalar value 2 picks "DIN" from this list. One test removes that app
            // to check that OK then leaves the service's nozzle type as it was.
            _service.Lists["NozzleSizeSpecType"] = new ATVList().Add(1, "ANSI").Add(2, "DIN");
            var utilities = new ATVApp(_service, "UTILITIES");
            utilities.AddScalar("NozzleSizeSpecType", 2);
            _service.Apps["UTILITIES"] = utilities;
            // Tasc receives ResultFormAfterRun when OK is pressed.
            _service.Apps["Tasc"] = _tasc = new ATVApp(_service, "Tasc");

            // The settings the dialog opens on are read from the file.
            ConfigHelper.SettingsFolder = Path.Combine(_root, "Settings");
            // These values are saved to the file before the view model opens. TRACE 3 shows as
            // CreateLogFile true with DiagnosisLevel 3, and the custom folder is where OK writes
            // G_PROFIL.PDA.
            SettingsElement settings = ConfigHelper.GetConfigHeper().SettingsSection.Settings;
            settings.CustomizedDatabaseFolder = _custom;
            settings.TRACE = 3;
            settings.RSSAvailableName1 = "Feed A";
            settings.RSSAvailableLink1 = "https://a.example/rss";
            ConfigHelper.GetConfigHeper().Save();
            // The same self-assignment comes before the read-back after OK. The test relies on it
            // so that the dialog opens on what was saved to the file.
            ConfigHelper.SettingsFolder = ConfigHelper.SettingsFolder;
        }

        [Fact]
        public void Open_ShowsServiceAndConfig_OkWritesServiceConfigAndPda_AndTheNextOpenReadsThemBack()
        {
            var vm = new ProgSettingsViewModel(_service);
            Assert.True(vm.AutoSaveEvery);
            Assert.Equal(10, vm.NumMinutes);
            Assert.Equal("Courier New", vm.SelectedFont.Source);
            Assert.Equal(1, vm.SelectedUOMIndex);
            // Only output forms are offered; with no stored choice the warnings form is preselected.
            Assert.Equal(new[] { "Current Form", "Summary", "Warnings" }, vm.TascResultForms);
            // In the list { "Current Form", "Summary", "Warnings" }, index 2 is "Warnings".
            Assert.Equal(2, vm.SelectedTascResultFormIndex);
            Assert.False(vm.TeamsFormVisible);
            Assert.Equal("Old heading", vm.HeadingsText);
            Assert.Equal("ACME", vm.CompanyNameText);
            Assert.Equal("DIN", vm.NozzleSizeSpecType.Selection.Text);
            Assert.True(vm.CreateLogFile);
            Assert.Equal(3, vm.DiagnosisLevel);
            // ASMEMatYear 2019 is shown as "ASME2019"; picking "Old ASME" later stores 0, the
            // first entry of ASMEMatYears.
            Assert.Equal("ASME2019", vm.SelectedAsmeMatDB);
            Assert.Equal("Feed A", vm.Available.Single().Name);

            vm.NumMinutes = 20;
            vm.StartInWindowsDefault = false;
            vm.SelectedUOMIndex = 2;
            // Index 1 is "Summary", which both the Tasc app and the saved settings receive.
            vm.SelectedTascResultFormIndex = 1;
            vm.HeadingsText = "Line 1\r\nLine 2";
            vm.SizeText = "3";
            vm.NozzleSizeSpecType.Selection = vm.NozzleSizeSpecType.SourceCollection[0];
            vm.SelectedAsmeMatDB = "Old ASME";
            // Template index 1 is the one saved as ExcelTemplates.Tasc.
            vm.ApplicationTemplates[1].FileName = "Tasc.xltm";
            vm.CreateLogFile = false;
            vm.VarDragDrop = 3;
            vm.MaxDiskSpaceForTempFile = -1;
            // A channel as the New dialog's OK adds it, then moved to the selected list.
            vm.Available.Add(new ProgSettingsViewModel.RSSFeed { Name = "Feed B", Link = "https://b.example/rss" });
            // Feed B sits at index 1, after Feed A. Once it moves, the Available list keeps only
            // Feed A, so the second available name is saved empty.
            vm.CurrentAvailable = 1;
            vm.MoveToSelCommand.Execute(null);
            vm.OKCommand.Execute(null);

            Assert.Equal(20, _service.AutoSave);
            Assert.Equal(3, _service.DefaultUnits);
            Assert.Equal(1, _service.NozzleSizeSpecType);
            Assert.Equal(0, _service.ASMEMatYear);
            Assert.Equal(3, _service.VarDragDropType);
            // The customised folder is stored with a trailing backslash.
            Assert.Equal(_custom + "\\", _service.UserCustomizedFilesPath);
            Assert.Equal("Summary", _tasc.ResultFormAfterRun);
            // The headings go to the customised folder, not to Program\DAT\PDA.
            Assert.Equal(new[] { "2", "Line 1", "Line 2" }, File.ReadAllLines(Path.Combine(_custom, "G_PROFIL.PDA")));

            ConfigHelper.SettingsFolder = ConfigHelper.SettingsFolder;
            ProgSettingsConfigSection saved = ConfigHelper.GetConfigHeper().SettingsSection;
            Assert.Equal(20, saved.Settings.AutoSave);
            // Clearing StartInWindowsDefault is stored as StartIn.LastFolder.
            Assert.Equal((int)StartIn.LastFolder, saved.Settings.StartIn);
            Assert.Equal(3, saved.Settings.CompNameSize);
            Assert.Equal("Summary", saved.Settings.TascResultFormAfterRun);
            Assert.Equal("Tasc.xltm", saved.ExcelTemplates.Tasc);
            // Logging off drops the level; an out-of-range disk space is stored as 10 MB.
            Assert.Equal(0, saved.Settings.TRACE);
            Assert.Equal(10.0, saved.Settings.TempDiskSpace);
            Assert.Equal("Feed B", saved.Settings.RSSSelectedName1);
            Assert.Equal("https://b.example/rss", saved.Settings.RSSSelectedLink1);
            Assert.Equal("", saved.Settings.RSSAvailableName2);

            // Opening a second time shows that every changed value survives the save to the
            // settings file and the PDA file.
            var again = new ProgSettingsViewModel(_service);
            Assert.Equal(20, again.NumMinutes);
            Assert.False(again.StartInWindowsDefault);
            Assert.Equal(1, again.SelectedTascResultFormIndex);
            Assert.Equal("Line 1\r\nLine 2", again.HeadingsText);
            Assert.Equal("3", again.SizeText);
            Assert.Equal("Feed B", again.Selected.Single().Name);
        }

        [Fact]
        public void AutoSaveOutOfRangeTurnsOff_AndTheSelectedChannelsStopAtSix()
        {
            var vm = new ProgSettingsViewModel(_service);
            // A value of 45 minutes is out of range. OK turns auto-save off and stores 0, and the
            // next open shows it unticked with an empty minutes box.
            vm.NumMinutes = 45;
            for (int i = 0; i < 6; i++)
                vm.Selected.Add(new ProgSettingsViewModel.RSSFeed { Name = "S" + i, Link = "https://s.example/" + i });
            vm.CurrentAvailable = 0;
            // With six channels already selected the list is full, so moving one more is refused.
            Assert.False(vm.MoveToSelCommand.CanExecute(null));
            vm.OKCommand.Execute(null);

            Assert.Equal(0, _service.AutoSave);
            var again = new ProgSettingsViewModel(_service);
            Assert.False(again.AutoSaveEvery);
            Assert.Null(again.NumMinutes);
            Assert.Equal(6, again.Selected.Count);
            Assert.Equal("Feed A", again.Available.Single().Name);
            // Ticking auto-save again on an empty box proposes 5 minutes.
            again.AutoSaveEvery = true;
            Assert.Equal(5, again.NumMinutes);
        }

        [Fact]
        public void Ok_WithAnUnlistedAsmeYearAndNoUtilitiesApp_KeepsTheServiceYearAndNozzleType()
        {
            // The year 2021 is not in { 0, 2019 }, so no databank is preselected, and OK leaves
            // the service year unchanged.
            _service.ASMEMatYear = 2021;
            _service.Apps.Remove("UTILITIES");
            var vm = new ProgSettingsViewModel(_service);
            Assert.Null(vm.SelectedAsmeMatDB);
            vm.OKCommand.Execute(null);

            Assert.Equal(2021, _service.ASMEMatYear);
            Assert.Equal(2, _service.NozzleSizeSpecType);
        }

        [Fact]
        public void ClearTempFiles_EmptiesTheServiceTempFolder()
        {
            // The folder is _root\Temp, the temp path given to the service; it holds one file plus
            // a subfolder with another file.
            string temp = Directory.CreateDirectory(Path.Combine(_root, "Temp", "Run1")).Parent.FullName;
            File.WriteAllText(Path.Combine(temp, "Run1", "a.tmp"), "x");
            File.WriteAllText(Path.Combine(temp, "b.tmp"), "x");

            new ProgSettingsViewModel(_service).ClearTempFilesCommand.Execute(null);

            // The folder itself stays; only its files and subfolders are removed.
            Assert.True(Directory.Exists(temp));
            Assert.Empty(Directory.EnumerateFileSystemEntries(temp));
        }
    }
}
