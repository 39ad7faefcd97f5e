// Tests of the material search and the frequently used materials on databanks and files the tests make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ATVInterfaces;
using ATVInterfacesVB;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl;
using BelneLia.EDR.Components.UtilityForms.SearchMatDB;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The constructor gives each test a fresh root folder with its own databanks and files. It
    /// also points the static databank path, the settings folder and the saved search string at
    /// that root.
    /// </summary>
    public class MaterialDBTests
    {
        private readonly string root;
        private readonly string custom;
        private readonly ATVService service;

        public MaterialDBTests()
        {
            root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            custom = Directory.CreateDirectory(Path.Combine(root, "Custom")).FullName;
            string mdf = Path.Combine(root, "DAT", "MDF");
            // ASME2019 holds four plates and tubes. SA-179 has LimitsVIII2 0, which the division 2
            // search leaves out, and the Metric table holds one SI row, for 101.
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(mdf, "Default.MDF"),
                "INSERT INTO [ASME2019] (BJACNo, BJACMatName, BJACMatClass, BJACMatType, LimitsVIII2, SpecNo, Grade) VALUES" +
                " (101, 'SA-516 70', 1, 1, 1, 'SA-516', '70'), (102, 'SA-516 60', 1, 1, 1, 'SA-516', '60')," +
                " (103, 'SA-240 304', 1, 2, 1, 'SA-240', '304'), (104, 'SA-179', 2, 1, 0, 'SA-179', '');" +
                "INSERT INTO [ASME2019 Metric] (BJACNo, BJACMatName, BJACMatClass, BJACMatType, LimitsVIII2) VALUES (101, 'SA-516 70 SI', 1, 1, 1);" +
                "INSERT INTO JIS VALUES (201, 'SB410', 1, 1), (202, 'SUS304', 2, 2);" +
                "INSERT INTO EN VALUES (301, 'P265GH', 1, 1);");
            // CODAP materials come from this separate index databank, with the material number
            // last, as text.
            TestHost.CreateDatabank(Path.Combine(mdf, "MaterialDBIndex.MDF"),
                "INSERT INTO [CODAP Metric] VALUES ('P355GH', 2, 1, '402'), ('A42', 1, 1, '401'), ('Z2CN18', 2, 2, '403');");
            // The installed frequent set holds name, class, type and material number, the column
            // order in which the saved table is read back.
            TestHost.CreateDatabank(Path.Combine(mdf, "FrequentUseComponents.MDF"),
                "INSERT INTO Material_Set1 VALUES ('SA-516 70', 1, 1, '101'), ('SUS304', 2, 2, '202');");
            // This is one output-name record: the material number as a 4-byte int, then 40 ASCII
            // characters holding the name, ended by a null and padded with spaces. Only 101 has a
            // record.
            using (var writer = new BinaryWriter(File.Create(Path.Combine(mdf, "MatOutNames.PDA")), Encoding.ASCII))
            {
                writer.Write(101);
                writer.Write("CS 516-70\0".PadRight(40).ToCharArray());
            }
            ConfigHelper.SettingsFolder = root;
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = custom;
            // In the saved search string the first field is the database key and the second the
            // type key, as the string written by OK later shows.
            new CRegAid().SetBjacString("Settings", "SearchMaterialDB", "1 -1 -1 1");

            // Year 2019 selects the ASME2019 tables, and division 2 selects the LimitsVIII2
            // filter.
            service = new ATVService(root) { ASMEMatYear = 2019, MechDivision = "2" };
            // Choose matches these keys as KeyInServer: 2 is CODAP, 4 JIS, 5 EN and 8 the frequent
            // set.
            service.Lists["MatDatabase"] = new ATVList().Add(1, "ASME").Add(2, "CODAP").Add(4, "JIS").Add(5, "EN").Add(8, "Frequently used");
            service.Lists["MatClass"] = new ATVList().Add(-1, "All").Add(1, "Plate").Add(2, "Tube");
            service.Lists["MatType"] = new ATVList().Add(-1, "All").Add(1, "Carbon steel").Add(2, "Stainless steel");
            var utilities = new ATVApp(service, "UTILITIES");
            foreach (var name in new[] { "SearchOption", "MatType", "MatClass", "MatDatabase" })
                utilities.AddScalar(name);
            service.Apps["UTILITIES"] = utilities;
        }

        // The search view models are internal; the views reach their properties by name, as here.
        private static object Prop(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        private static void Prop(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);

        /// <summary>
        /// The general search's current hits, in the order the grid shows them.
        /// </summary>
        private static MaterialDataItems Hits(object general) => (MaterialDataItems)Prop(general, "MaterialDataItems");

        private static IEnumerable<string> Names(object general) => Hits(general).Select(i => i.MaterialName);

        /// <summary>
        /// Selects the combo item with the given key; Single throws if the list has no such key.
        /// </summary>
        private static void Choose(object general, string combo, int key)
        {
            var box = (EDRComboBoxViewModel)Prop(general, combo);
            box.Selection = box.SourceCollection.Single(i => i.KeyInServer == key);
        }

        /// <summary>
        /// Finds the key of an advanced-search value from its displayed text.
        /// </summary>
        private static int Key(object advanced, string values, string text)
            => ((Dictionary<int, string>)Prop(advanced, values)).Single(p => p.Value == text).Key;

        /// <summary>
        /// Joins name, number, type, class and output name, so a row without an output name ends
        /// with a bar.
        /// </summary>
        private static IEnumerable<string> Rows(DataGridMaterialDataItems items)
            => items.Select(i => string.Join("|", i.MaterialName, i.MaterialNo, i.MaterialType, i.MaterialClass, i.MaterilOutName));

        [Fact]
        public void SearchMatDB_ListsTheSavedDatabase_SetThenOkWritesTheScalars_AndTheFiltersComeBackOnTheNextOpen()
        {
            // ShellMat holds 7 and TubeMat 8 before the search.
            var tema = new ATVApp(service, "TEMA");
            var vars = new List<IATVScalar> { tema.AddScalar("ShellMat", "7"), tema.AddScalar("TubeMat", "8") };
            var vm = new SearchMatDBViewModel(tema, vars);
            var general = vm.CGeneralSearchCtlDataContext;
            // ASME2019 rows of division 2 (LimitsVIII2 > 0), by number
            Assert.Equal(new[] { "SA-516 70", "SA-516 60", "SA-240 304" }, Names(general));
            // The advanced tab is on for ASME and off for JIS, as the asserts after each choice
            // show.
            Assert.True(vm.AdvancedTabIsEnabled);

            // Cancel: the next open is on the saved database again, in its list, its box and its advanced tab.
            Choose(general, "MatDatabase", 4);
            // Disposing the dialog without OK cancels it, so the JIS choice is not saved.
            vm.Dispose();
            vm = new SearchMatDBViewModel(tema, vars);
            general = vm.CGeneralSearchCtlDataContext;
            Assert.Equal(new[] { "SA-516 70", "SA-516 60", "SA-240 304" }, Names(general));
            Assert.Equal("ASME", ((EDRComboBoxViewModel)Prop(general, "MatDatabase")).Selection.Text);
            Assert.True(vm.AdvancedTabIsEnabled);

            Choose(general, "MatDatabase", 4);
            Assert.Equal(new[] { "SB410", "SUS304" }, Names(general));
            Assert.False(vm.AdvancedTabIsEnabled);
            Choose(general, "MatType", 2);
            Assert.Equal(new[] { "SUS304" }, Names(general));

            // MatItems[1] is the TubeMat entry. Set gives it the selected hit, and OK writes the
            // hit's name as the text and its number as the value, leaving ShellMat unchanged.
            vm.SelectedMatItem = vm.MatItems[1];
            Prop(general, "SelectedMaterialDataItem", Hits(general)[0]);
            vm.SetCommand.Execute(null);
            vm.SearchOKCommand.Execute(null);
            Assert.Equal(new[] { "7", "7", "SUS304", "202" }, new[] { vars[0].Text, vars[0].szValue, vars[1].Text, vars[1].szValue });
            // Database key 4 and type key 2 are saved.
            Assert.Equal("4 2 -1 1", new CRegAid().GetBjacString("Settings", "SearchMaterialDB"));
            vm.Dispose();

            // The third argument names the components, and the reopened search comes back on JIS,
            // filtered to stainless steel.
            var next = new SearchMatDBViewModel(tema, vars, new List<string> { "Shell", "Tube" });
            Assert.Equal(new[] { "SUS304" }, Names(next.CGeneralSearchCtlDataContext));
            Assert.Equal(new[] { "Tube", "SUS304", "202" }, new[] { next.MatItems[1].Component, next.MatItems[1].SelectedMaterial, next.MatItems[1].No });
        }

        [Fact]
        public void GeneralSearch_InSiUnits_ReadsTheMetricTables_OfEnTheIndexDatabankAndTheFrequentSet()
        {
            // Units of 2 switch the ASME search to the Metric table, which holds only SA-516 70
            // SI.
            service.ASMEMatUnits = 2;
            var general = new SearchMatDBViewModel(new ATVApp(service, "TEMA"), new List<IATVScalar>()).CGeneralSearchCtlDataContext;
            Assert.Equal(new[] { "SA-516 70 SI" }, Names(general));
            Choose(general, "MatDatabase", 5);
            Assert.Equal(new[] { "P265GH" }, Names(general));
            // MaterialDBIndex.MDF, by name
            Choose(general, "MatDatabase", 2);
            Assert.Equal(new[] { "A42", "P355GH", "Z2CN18" }, Names(general));
            // Class 2 narrows CODAP to its two tubes.
            Choose(general, "MatClass", 2);
            Assert.Equal(new[] { "P355GH", "Z2CN18" }, Names(general));
            // The frequent set is copied into the custom folder and read through its Metric view
            Choose(general, "MatDatabase", 8);
            Assert.Equal(new[] { "SUS304" }, Names(general));
            Assert.True(File.Exists(Path.Combine(custom, "FrequentUseComponents.MDF")));
        }

        [Fact]
        public void GeneralSearch_ListsRowsWhoseTypeOrClassIsUnlistedOrEmpty()
        {
            // Neither class 9 nor type 9 is in the lists, and the CODAP row has no class value at
            // all.
            DatabaseHelper2.Instance.PerformTransaction(new List<string> { "INSERT INTO [ASME2019] (BJACNo, BJACMatName, BJACMatClass, BJACMatType, LimitsVIII2) VALUES (105, 'SA-999', 9, 1, 1)",
                "INSERT INTO JIS VALUES (203, 'SX9', 9, 1)", "INSERT INTO EN VALUES (302, 'EX9', 1, 9)" }, DatabaseHelper2.DefaultDatabasePath);
            DatabaseHelper2.Instance.PerformTransaction(new List<string> { "INSERT INTO CODAP VALUES ('C-EMPTY', NULL, 1, '404')" }, Path.Combine(root, "DAT", "MDF", "MaterialDBIndex.MDF"));
            var general = new SearchMatDBViewModel(new ATVApp(service, "TEMA"), new List<IATVScalar>()).CGeneralSearchCtlDataContext;
            // A hit whose class is not in the list shows its class as All.
            Assert.Equal("SA-999|All", Hits(general).Where(h => h.MaterialNo == "105").Select(h => h.MaterialName + "|" + h.MaterialClass).Single());
            Choose(general, "MatDatabase", 4);
            Assert.Contains("SX9", Names(general));
            Choose(general, "MatDatabase", 5);
            Assert.Contains("EX9", Names(general));
            Choose(general, "MatDatabase", 2);
            Assert.Contains("C-EMPTY", Names(general));
        }

        [Fact]
        public void AdvancedSearch_NarrowsByFieldValues_AndSetTakesTheBjacNameAndNumberOfTheHit()
        {
            var tema = new ATVApp(service, "TEMA");
            var vm = new SearchMatDBViewModel(tema, new List<IATVScalar> { tema.AddScalar("ShellMat") });
            var advanced = vm.CAdvancedSearchDataContext;
            Prop(advanced, "SelectedSearchItem", 2); // Spec No
            // The first box lists the distinct spec numbers in order.
            Assert.Equal(new[] { "SA-179", "SA-240", "SA-516" }, ((Dictionary<int, string>)Prop(advanced, "SearchComboBoxFor_LikeOne")).Values);
            Prop(advanced, "SelectedLikeOneItem", Key(advanced, "SearchComboBoxFor_LikeOne", "SA-516"));
            // Two SA-516 rows match.
            Assert.Equal(2, Prop(advanced, "MatchedCount"));
            Prop(advanced, "SelectedAndOneItem", 3); // Type/Grade, among SA-516 only
            Assert.Equal(new[] { "60", "70" }, ((Dictionary<int, string>)Prop(advanced, "SearchComboBoxFor_LikeTwo")).Values);
            Prop(advanced, "SelectedLikeTwoItem", Key(advanced, "SearchComboBoxFor_LikeTwo", "70"));
            Assert.Equal(1, Prop(advanced, "MatchedCount"));
            ((System.Windows.Input.ICommand)Prop(advanced, "MathedCommand")).Execute(null);

            // Tab 1 is the advanced search, so Set takes its hit's name and number, 101.
            vm.SelectedTabIndex = 1;
            vm.SelectedMatItem = vm.MatItems[0];
            Assert.True(vm.SetIsenabled);
            vm.SetCommand.Execute(null);
            Assert.Equal(new[] { "SA-516 70", "101" }, new[] { vm.MatItems[0].SelectedMaterial, vm.MatItems[0].No });

            ((System.Windows.Input.ICommand)Prop(advanced, "NewSearchCommand")).Execute(null);
            // A new search clears the matches, which turns Set off.
            Assert.Equal(0, Prop(advanced, "MatchedCount"));
            Assert.False(vm.SetIsenabled);

            // Another attribute in the same box drops the matches of the old one.
            Prop(advanced, "SelectedSearchItem", 2);
            Prop(advanced, "SelectedLikeOneItem", Key(advanced, "SearchComboBoxFor_LikeOne", "SA-516"));
            Prop(advanced, "SelectedSearchItem", 3);
            // Changing the attribute in the first box leaves no matches and turns the show-matches
            // button off.
            Assert.Equal(new object[] { 0, false }, new[] { Prop(advanced, "MatchedCount"), Prop(advanced, "ShowMatchedIsEnabled") });
        }

        [Fact]
        public void FreqUseMat_LoadsTheList_AddsAHitOnce_Deletes_AndOkWritesExactlyTheListBack()
        {
            // "All databases" (7) is not offered here: the search starts on ASME
            new CRegAid().SetBjacString("Settings", "SearchMaterialDB", "7 -1 -1 2");
            var app = new ATVApp(service, "TEMA");
            var vm = new FreqUseMatDBViewModel(new FreqUseMatData(app), app);
            // The rows come from the installed set. SUS304 has no output name because only 101 is
            // in MatOutNames.
            Assert.Equal(new[] { "SA-516 70|101|Carbon steel|Plate|CS 516-70", "SUS304|202|Stainless steel|Tube|" }, Rows(vm.FreqMaterialDataItems));
            Assert.True(vm.OKIsEnabled);

            var general = vm.CGeneralSearchCtlDataContext;
            Prop(general, "SelectedMaterialDataItem", Hits(general).Single(h => h.MaterialNo == "103"));
            vm.AddCommand.Execute(null);
            // Adding 101 again adds no row, so the count is 3.
            Prop(general, "SelectedMaterialDataItem", Hits(general).Single(h => h.MaterialNo == "101"));
            vm.AddCommand.Execute(null);
            Assert.Equal(3, vm.FreqMaterialDataItems.Count);

            vm.SelectedUserMaterialDataItem = vm.FreqMaterialDataItems[1];
            // Deleting SUS304, the second row, moves the selection to the row that follows it.
            vm.DeleteCommand.Execute(null);
            Assert.Equal("SA-240 304", vm.SelectedUserMaterialDataItem.MaterialName);
            vm.SelectedUserMaterialDataItem.MaterilOutName = "SS 304";
            // OK writes the list to the set in the custom folder and keeps the edited output name.
            // It also saves the search string with ASME's key 1 in place of 7.
            vm.OKCommand.Execute(null);

            var table = DatabaseHelper2.Instance.GetDataTable("SELECT * FROM Material_Set1", "t", Path.Combine(custom, "FrequentUseComponents.MDF"));
            Assert.Equal(new[] { "SA-516 70|1|1|101", "SA-240 304|1|2|103" }, table.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));
            Assert.Equal(new[] { "SA-516 70|101|Carbon steel|Plate|CS 516-70", "SA-240 304|103|Stainless steel|Plate|SS 304" },
                Rows(new FreqUseMatData(app).FreqDataGridMaterialDataItems));
            Assert.Equal("1 -1 -1 2", new CRegAid().GetBjacString("Settings", "SearchMaterialDB"));
        }

        [Fact]
        public void FreqUseMat_OkKeepsARowOfAnUnlistedClass_AndSavesAgainAfterAFailedDelete()
        {
            string installed = Path.Combine(root, "DAT", "MDF", "FrequentUseComponents.MDF");
            // Class 9 is not in the class list.
            DatabaseHelper2.Instance.PerformTransaction(new List<string> { "INSERT INTO Material_Set1 VALUES ('SA-179', 9, 1, '104')" }, installed);
            var app = new ATVApp(service, "TEMA");
            var vm = new FreqUseMatDBViewModel(new FreqUseMatData(app), app);
            // The row loads with a blank class and still shows its type.
            Assert.Equal("SA-179|104|Carbon steel||", Rows(vm.FreqMaterialDataItems).Last());
            vm.SelectedUserMaterialDataItem = vm.FreqMaterialDataItems[1];
            vm.DeleteCommand.Execute(null);

            string custom = Path.Combine(this.custom, "FrequentUseComponents.MDF");
            // With the table renamed, the first OK cannot write the list; once the table is
            // renamed back, the second OK saves it.
            DatabaseHelper2.Instance.PerformTransaction(new List<string> { "ALTER TABLE Material_Set1 RENAME TO Busy" }, custom);
            vm.OKCommand.Execute(null);
            DatabaseHelper2.Instance.PerformTransaction(new List<string> { "ALTER TABLE Busy RENAME TO Material_Set1" }, custom);
            vm.OKCommand.Execute(null);
            var table = DatabaseHelper2.Instance.GetDataTable("SELECT * FROM Material_Set1", "t", custom);
            // The class 9 row is kept and written with class 0.
            Assert.Equal(new[] { "SA-516 70|1|1|101", "SA-179|0|1|104" }, table.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void FreqUseMat_WithoutACustomFolder_ReadsBackTheOutputNamesItSaved()
        {
            // Without a custom folder, the output names that OK saves are read back by a fresh
            // load.
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = "";
            var app = new ATVApp(service, "TEMA");
            var vm = new FreqUseMatDBViewModel(new FreqUseMatData(app), app);
            vm.FreqMaterialDataItems[1].MaterilOutName = "SS 304";
            vm.OKCommand.Execute(null);
            Assert.Equal(new[] { "CS 516-70", "SS 304" }, new FreqUseMatData(app).FreqDataGridMaterialDataItems.Select(i => i.MaterilOutName));
        }

        [Fact]
        public void CheckFreqUseData_CopiesIntoTheCustomFolder_AndTellsMissingAndReadOnlyFiles()
        {
            // Returns 0 when the installed set is copied into the custom folder.
            Assert.Equal(0, RegHelper.CheckFreqUseData(service));
            Assert.True(File.Exists(Path.Combine(custom, "FrequentUseComponents.MDF")));

            // Without a custom folder the installed file is used as it is
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = "";
            string installed = Path.Combine(root, "DAT", "MDF", "FrequentUseComponents.MDF");
            File.SetAttributes(installed, FileAttributes.ReadOnly);
            // Returns 2 for a read-only installed file, which also turns the dialog's OK off.
            Assert.Equal(2, RegHelper.CheckFreqUseData(service));
            var app = new ATVApp(service, "TEMA");
            Assert.False(new FreqUseMatDBViewModel(new FreqUseMatData(app), app).OKIsEnabled);

            File.SetAttributes(installed, FileAttributes.Normal);
            File.Delete(installed);
            // Returns 1 for a missing file, and the dialog then has no general search.
            Assert.Equal(1, RegHelper.CheckFreqUseData(service));
            Assert.Null(new FreqUseMatDBViewModel(new FreqUseMatData(app), app).CGeneralSearchCtlDataContext);
            // The list that failed to load still takes a hit; an app without a service opens nothing.
            var data = new FreqUseMatData(app);
            data.AddUserItemFromGeneralSearch(new MaterialDataItem { MaterialName = "SA-179", MaterialNo = "104" });
            Assert.Single(data.FreqDataGridMaterialDataItems);
            var alone = new ATVApp(null, "TEMA");
            Assert.Null(new FreqUseMatDBViewModel(new FreqUseMatData(alone), alone).CGeneralSearchCtlDataContext);
        }
    }
}
