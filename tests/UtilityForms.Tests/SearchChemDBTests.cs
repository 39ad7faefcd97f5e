/*
 * Drives the component search view models the way a dialog would, against databanks, PDA files,
 * host arrays and a thermo component list that each test builds for itself. Set writes a
 * dependency property and then calls its change callback by hand, because the search, filter and
 * selection logic lives in those callbacks. Built replays the index values the constructor
 * assigned, so the lists are filled before any asserts run. Host points the default databank and
 * the settings folder at the test's own folder. Results are read back from the host arrays, from
 * the databank table, or from a search view model opened afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.FreqUseChemDB;
using BelneLia.EDR.Components.UtilityForms.SearchChemDB;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;
using BelneLia.EDR.Components.UtilityForms.SearchCOMThermoDB;
using COMThermo;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The component search dialog's view models over the chemical databank (ChemDB), the frequent use list
    /// (FreqChemDB) and the COM thermo package (COMThermoDB), built as the launcher builds them.
    /// </summary>
    public class SearchChemDBTests
    {
        /// <summary>
        /// Each call makes a new empty folder, so every test has its own databank and settings.
        /// </summary>
        private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        // Mono's DependencyObject keeps values but runs no change callback: this runs it as WPF does on a change.
        private static void Set(SearchCompDBViewModelBase vm, string property, object value)
        {
            // The DependencyProperty is found through the public static field named after the
            // property plus "Property"; GetValue(null) reads a static field.
            var dp = (DependencyProperty)typeof(SearchCompDBViewModelBase).GetField(property + "Property").GetValue(null);
            object old = vm.GetValue(dp);
            vm.SetValue(dp, value);
            // The callback receives both the old and the new value, as it would on a real change.
            dp.GetMetadata(typeof(SearchCompDBViewModelBase)).PropertyChangedCallback(vm, new DependencyPropertyChangedEventArgs(dp, old, value));
        }

        // The constructors set the search-by and databank indexes; under WPF that ran the callbacks.
        private static T Built<T>(T vm) where T : SearchCompDBViewModelBase
        {
            // The same value is written back only so that its callback runs. The databank index is
            // replayed only when the constructor chose one (0 or more).
            Set(vm, "SearchBySelectedIndex", vm.SearchBySelectedIndex);
            if (vm.DataBankSelectedIndex >= 0)
                Set(vm, "DataBankSelectedIndex", vm.DataBankSelectedIndex);
            return vm;
        }

        private static IEnumerable<string> Names(CompInfoList list) => list.Select(c => c.CommonName);

        // A host at dir whose default databank holds four chemicals; the search-by list is name, formula, MW.
        private static ATVApp Host(string dir, string customFolder = "")
        {
            // There are four rows, so prefix, formula and MW searches give distinct results:
            // "meth" finds Methane and Methanol but not Ethane.
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(dir, "Default.MDF"),
                "INSERT INTO BJACChemDBIndex (Name, Formula, SearchName, MW) VALUES ('Methane', 'CH4', 'METHANE', 16.04), " +
                "('Methanol', 'CH4O', 'METHANOL', 32.04), ('Ethane', 'C2H6', 'ETHANE', 30.07), ('Water', 'H2O', 'WATER', 18.02);");
            // Settings and the customised folder are set before the ATVService is made; an empty
            // customFolder leaves no customised folder.
            ConfigHelper.SettingsFolder = dir;
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = customFolder;
            var service = new ATVService(dir);
            // The list values 0, 1 and 2 are what SearchBySelectedIndex selects: name, formula and
            // MW.
            service.Lists["ChemDBSearchBy"] = new ATVList().Add(0, "Name").Add(1, "Formula").Add(2, "MW");
            return new ATVApp(service, "TASC");
        }

        [Fact]
        public void ChemDB_FiltersByPrefix_RefusesDuplicates_AndRewritesTheStreamArrays()
        {
            string dir = NewFolder();
            // The user databank: ID, formula from column 10, name from column 26.
            Directory.CreateDirectory(Path.Combine(dir, "DAT", "PDA"));
            // Every record is padded to exactly 10 + 16 + 40 characters, so the columns line up.
            File.WriteAllLines(Path.Combine(dir, "DAT", "PDA", "D_IDPRIV.PDA"),
                new[] { "U1".PadRight(10) + "C3H8".PadRight(16) + "MyGas".PadRight(40), "U2".PadRight(10) + "C12H26".PadRight(16) + "MyOil".PadRight(40) });
            var app = Host(dir);
            // The host's component, fraction and family arrays start with two entries each: Water
            // 0.4 family 2, and Ethane 0.6 family 1.
            var names = app.AddArray("CompName", "", "", "Water", "Ethane");
            var fractions = app.AddArray("CompComp", "", "", "0.4", "0.6");
            var families = app.AddArray("CompFamily", "", "", "2", "1");
            // The last symbol gets no array (the loop stops before it).
            var vm = Built(new SearchChemDBViewModel(new ChemDB(app, 1, new List<string> { "CompName", "CompComp", "CompFamily", "" })));
            Assert.Equal(new[] { "Water", "Ethane" }, Names(vm.SelectedCompList));

            // The "my" prefix matches the lowercase text against the names MyGas and MyOil.
            Set(vm, "DataBankSelectedIndex", 1); // User
            Set(vm, "LookingForText", "my");
            Assert.Equal(new[] { "MyGas", "MyOil" }, Names(vm.CurrentCompList));
            Set(vm, "DataBankSelectedIndex", 0);

            Set(vm, "LookingForText", "meth");
            Assert.Equal(new[] { "Methane", "Methanol" }, Names(vm.CurrentCompList));
            Set(vm, "SearchBySelectedIndex", 2); // MW
            // Under MW, "3" matches Ethane (30.07) and Methanol (32.04) but not Methane (16.04) or
            // Water (18.02).
            Set(vm, "LookingForText", "3");
            Assert.Equal(new[] { "Ethane", "Methanol" }, Names(vm.CurrentCompList));
            Set(vm, "CurrentCompListSelectedItem", vm.CurrentCompList[1]);
            // Index 1 is Methanol, so the selected list becomes Water, Ethane, Methanol.
            vm.AddCommand.Execute(null);

            // Water is selected already: Add is refused, by the button and by the command itself.
            Set(vm, "SearchBySelectedIndex", (int)SearchByEnum.Formula);
            Set(vm, "LookingForText", "h2");
            Set(vm, "CurrentCompListSelectedItem", vm.CurrentCompList[0]); // as the view selects the first match
            Assert.Equal("Water", vm.CurrentCompListSelectedItem.CommonName);
            Assert.False(vm.AddCommand.CanExecute(null));
            // Execute is called even though CanExecute is false; the assert on the host array
            // shows no second Water was added.
            vm.AddCommand.Execute(null);

            // Removing index 1 takes out Ethane, which leaves Water and Methanol.
            Set(vm, "SelectedCompListSelectedItem", vm.SelectedCompList[1]);
            vm.RemoveCommand.Execute(null);
            vm.OKCommand.Execute(null);

            // A third slot, cleared to "", shows that entries beyond the new list are blanked.
            Assert.Equal(new[] { "Water", "Methanol", "" }, Enumerable.Range(1, 3).Select(i => names.get_szValues2(i, 1)));
            // Water keeps its 0.4 and family 2. Methanol, being new, gets empty values; Ethane's
            // 0.6 and family 1 are not carried over.
            Assert.Equal(new[] { "0.4", "" }, new[] { fractions.get_szValues(1), fractions.get_szValues(2) });
            Assert.Equal(new[] { "2", "" }, new[] { families.get_szValues(1), families.get_szValues(2) });
        }

        [Fact]
        public void FreqChemDB_SavesTheListToChemicalSet1_WhichTheChemicalSearchThenLists()
        {
            // The shipped file sits under DAT\MDF, while the rows are read back from the copy in
            // the customised folder.
            string dir = NewFolder(), custom = Directory.CreateDirectory(Path.Combine(dir, "Custom")).FullName;
            // The shipped file holds Water; the model works on its copy in the customised folder.
            TestHost.CreateDatabank(Path.Combine(dir, "DAT", "MDF", "FrequentUseComponents.MDF"),
                "INSERT INTO Chemical_Set1 VALUES ('Water', 'H2O', 'WATER', 18.02);");
            var app = Host(dir, custom);
            var vm = Built(new FreqUseChemDBViewModel(new FreqChemDB(app)));
            Assert.Equal(new[] { "Water" }, Names(vm.SelectedCompList));

            // No result row is picked; the saved table shows that each Add still stored its text's
            // match: "methane" gave Methane, and "eth" gave only Ethane, since names are matched
            // from their start.
            foreach (string text in new[] { "methane", "eth" })
            {
                Set(vm, "LookingForText", text);
                vm.AddCommand.Execute(null);
            }
            Set(vm, "SelectedCompListSelectedItem", vm.SelectedCompList[0]);
            // Removing index 0 drops Water, which leaves Methane and Ethane.
            vm.RemoveCommand.Execute(null);
            vm.OKCommand.Execute(null);

            // The rows come back ordered by SearchName, so ETHANE comes before METHANE, whatever
            // order they were added in.
            var rows = DatabaseHelper2.Instance.GetOrderedDataTable("Chemical_Set1", "SearchName", Path.Combine(custom, "FrequentUseComponents.MDF")).Rows;
            Assert.Equal(new[] { "Ethane|C2H6|ETHANE|30.07", "Methane|CH4|METHANE|16.04" },
                rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));

            // The chemical search needs these host arrays, even empty, before it can be built.
            app.AddArray("CompName");
            app.AddArray("CompComp");
            app.AddArray("CompFamily");
            var search = Built(new SearchChemDBViewModel(new ChemDB(app, 0, new List<string> { "CompName", "CompComp", "CompFamily", "" })));
            // Databank index 2 lists the frequent-use set just saved.
            Set(search, "DataBankSelectedIndex", 2);
            Assert.Equal(new[] { "Ethane", "Methane" }, Names(search.CurrentCompList));
        }

        [Fact]
        public void COMThermoDB_SearchesSelectsAndSavesToTheHostArrays_AndRemembersSearchBy()
        {
            // The component list is assigned statically before any COMThermoDB is built. The next
            // test relies on a new domain where this assignment never happened.
            ThermoConnection.Components = new List<ThermoComponent>
            {
                new ThermoComponent { ID = 1, Name = "Methane", Formula = "CH4", MW = 16.04 },
                new ThermoComponent { ID = 2, Name = "Ethane", Formula = "C2H6", MW = 30.07 },
                new ThermoComponent { ID = 3, Name = "Water", Formula = "H2O", MW = 18.02 },
                new ThermoComponent { ID = 4, Name = "Methanol", Formula = "CH4O", MW = 32.04 },
            };
            var app = Host(NewFolder());
            // The host holds the lowercase name "water" with ID 3; the dialog shows it as "Water".
            var names = app.AddArray("HSCompName", "", "", "water");
            var ids = app.AddArray("HSCompID", "", "", "3");
            // The final true argument gives the selected list the caption "HSSelected".
            var vm = Built(new SearchCOMThermoDBViewModel(new COMThermoDB(app, new List<string> { "HSCompName", "HSCompID" }, true)));
            Assert.Equal("HSSelected", vm.LblSelectedCaption);
            Assert.Equal(new[] { "Water" }, Names(vm.SelectedCompList));

            // Any match within the text, earliest first.
            Set(vm, "SearchBySelectedIndex", (int)SearchByEnum.CommonNameAndSynonyms);
            Set(vm, "LookingForText", "ethan");
            // "ethan" starts at position 0 in Ethane and at position 1 in Methane and Methanol,
            // which gives this order.
            Assert.Equal(new[] { "Ethane", "Methane", "Methanol" }, Names(vm.CurrentCompList));
            Set(vm, "SearchBySelectedIndex", (int)SearchByEnum.Formula);
            // "h4o" matches only CH4O, so Add puts in Methanol. OK then writes its name and ID 4
            // after Water and 3.
            Set(vm, "LookingForText", "h4o");
            vm.AddCommand.Execute(null);
            vm.OKCommand.Execute(null);
            Assert.Equal(new[] { "Water", "Methanol", "3", "4" }, new[] { names.get_szValues(1), names.get_szValues(2), ids.get_szValues(1), ids.get_szValues(2) });

            // The window's close keeps the search-by choice for the next time.
            typeof(SearchCompDBViewModelBase).GetMethod("SaveWhenClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, null);
            // This build uses one symbol and false, yet it still opens on the Formula search-by
            // that was saved when the window closed.
            var next = Built(new SearchCOMThermoDBViewModel(new COMThermoDB(app, new List<string> { "HSCompName" }, false)));
            Assert.Equal((int)SearchByEnum.Formula, next.SearchBySelectedIndex);
        }

        [Fact]
        public void COMThermoDB_WithoutAConnection_FailsTypeInitialisation()
        {
            // Type initialisation runs once per domain: this one never had a connection configured.
            var domain = AppDomain.CreateDomain("NoConnection", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Assert.Throws<TypeInitializationException>(() => domain.DoCallBack(BuildWithoutConnection));
            }
            finally
            {
                // The domain is unloaded in finally, so it goes away even when the assert fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// A static method with no captured state can be passed to DoCallBack and run inside the
        /// other domain.
        /// </summary>
        private static void BuildWithoutConnection()
            => new COMThermoDB(new ATVApp(new ATVService(Path.GetTempPath()), "TASC"), new List<string> { "HSCompName" }, true);
    }
}
