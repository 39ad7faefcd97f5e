// Tests of the enhanced-surface search and queries on an EnhancedSurfaces file the test makes.
using System;
using System.IO;
using System.Linq;
using ATVInterfaces;
using ATVInterfacesVB;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.SearchEnhancements;
using BelneLia.EDR.Infrastructure;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The tests build an EnhancedSurfaces file whose data rows carry the ID, Re, Co and F. In the
    /// view, the DataSheet puts these three quantities in rows and one data point in each column.
    /// </summary>
    public class SearchEnhancementsTests
    {
        /// <summary>
        /// db holds the path of the databank file that Count queries directly.
        /// </summary>
        private readonly string db;
        private readonly FormTabViewModelBase tab;

        public SearchEnhancementsTests()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The identity IDs come out as Fluted 1 and Knurled 2. Knurled has two data points
            // (100 and 200), Fluted has one (50), and the tube side has Twisted 1 with one point.
            db = TestHost.CreateDatabank(Path.Combine(root, "DAT", "MDF", "EnhancedSurfaces.mdf"),
                "INSERT INTO ShellSideIDs (Name, Identification) VALUES ('Fluted', 'S1'), ('Knurled', 'S2');" +
                "INSERT INTO ShellSideData VALUES (2, '100', '3', '7'), (2, '200', '4', '8'), (1, '50', '1', '1');" +
                "INSERT INTO TubeSideIDs (Name, Identification) VALUES ('Twisted', 'T1');" +
                "INSERT INTO TubeSideData VALUES (1, '300', '5', '9');");
            // Assigning the settings folder before the tab is made ties the enhancements model to
            // this test's root.
            ConfigHelper.SettingsFolder = root;   // no customised database folder: the file is read in DAT\MDF
            tab = new FormTabViewModelBase(new ATVApp(new ATVService(root), "TEMA"));
        }

        // As UtitlityLauncher.LaunchSearchEnhancement builds it.
        private SearchEnhancementsViewModel Launch(ExchangerSide side, int shellId, int tubeId)
            => new SearchEnhancementsViewModel(new Enhancements(tab.App.ATVService as IATVService), side, shellId, tubeId, tab);

        /// <summary>
        /// Count runs raw SQL on the file, so it checks what was saved and not what the view model
        /// holds.
        /// </summary>
        private int Count(string sql) => DatabaseHelper2.Instance.GetDataTable(sql, "t", db).Rows.Count;

        [Fact]
        public void Dialog_ListsBothSides_PreselectsTheIds_AndGetResultGivesTheChosenItemsWithData()
        {
            // Shell ID 2 preselects Knurled (S2), and column 0 of its sheet is the first point: Re
            // 100, Co 3, F 7.
            var vm = Launch(ExchangerSide.Shell, 2, 1);
            Assert.Equal(new[] { "Fluted", "Knurled" }, vm.AllEnhancements.Select(i => i.Name));
            Assert.True(vm.SelectedItem.IsChecked);
            Assert.Equal("S2", vm.SelectedItem.Id);
            vm.AllEnhancements[0].IsChecked = false;   // another item, already unchecked
            Assert.Equal("S2", vm.SelectedItem.Id);
            Assert.Equal(new object[] { "100", "3", "7" }, vm.DataSheet.Cast<System.Data.DataRowView>().Select(r => r[0]));

            // Switching sides shows the tube list, where ID 1 preselects Twisted.
            vm.SelectedSide = ExchangerSide.Tube;
            Assert.Equal("Twisted", vm.SelectedItem.Name);
            vm.AllEnhancements.Single().IsChecked = false;
            vm.SelectedSide = ExchangerSide.Shell;
            // Checking Fluted makes it the shell selection with its single point Re 50, and
            // Knurled is unchecked, so one item per side stays checked.
            vm.AllEnhancements[0].IsChecked = true;
            Assert.Equal("50", vm.DataSheet[0][0]);
            Assert.False(vm.AllEnhancements[1].IsChecked);

            // The tube item was unchecked, so the result has no tube ID or data.
            var result = vm.GetResult();
            Assert.Equal("S1", result.ShellID.Id);
            Assert.Equal("50", result.ShellData.Single().Re);
            Assert.Null(result.TubeID);
            Assert.Null(result.TubeData);
        }

        [Fact]
        public void AddEditDelete_WriteTheIdsAndDataRows_AndUnsavedGridEditsAreRestored()
        {
            // IDs 0 and 0 preselect nothing on either side.
            var vm = Launch(ExchangerSide.Shell, 0, 0);
            vm.AddCommand.Execute(null);
            var added = vm.SelectedItem;
            // An added item has internal ID -1 until it is saved.
            Assert.Equal(-1, added.InternalId);
            vm.EditCommand.Execute(null);   // no name and ID yet: nothing saved
            Assert.Same(added, vm.SelectedItem);
            added.Name = "Finned";
            added.Id = "S3";
            // Column 0 is a full point (10, 2, 6), while column 1 has only Re 20.
            vm.DataSheet[0][0] = "10"; vm.DataSheet[1][0] = "2"; vm.DataSheet[2][0] = "6";
            vm.DataSheet[0][1] = "20";
            vm.EditCommand.Execute(null);
            // After IDs 1 and 2 the new row gets 3, and both columns are saved as data rows.
            Assert.Equal(3, vm.SelectedItem.InternalId);
            Assert.Equal(2, Count("SELECT * FROM ShellSideData WHERE ID = 3"));

            vm.SelectedItem.Name = "Finned 2";
            // Clearing column 1's only value leaves just the first point after the next save.
            vm.DataSheet[0][1] = null;
            vm.EditCommand.Execute(null);
            Assert.Equal(1, Count("SELECT * FROM ShellSideIDs WHERE Name = 'Finned 2' AND Identification = 'S3'"));
            Assert.Equal(1, Count("SELECT * FROM ShellSideData WHERE ID = 3 AND Re = '10' AND Co = '2' AND F = '6'"));
            Assert.Equal(1, Count("SELECT * FROM ShellSideData WHERE ID = 3"));

            vm.DataSheet[0][0] = "99";
            // The edit of 99 was never saved, so restoring brings back the stored 10.
            vm.RestoreEnhancementDataGrid();
            Assert.Equal("10", vm.DataSheet[0][0]);

            // Deleting removes the ID row and clears the selection, which brings the list back to
            // Fluted and Knurled.
            vm.DeleteCommand.Execute(null);
            Assert.Null(vm.SelectedItem);
            Assert.Equal(0, Count("SELECT * FROM ShellSideIDs WHERE Identification = 'S3'"));
            Assert.Equal(2, vm.AllEnhancements.Count);

            // An add still open when the dialog closes leaves the list.
            vm.AddCommand.Execute(null);
            // Disposing with an add still unsaved takes that item out of the list, so no shell
            // result is left.
            vm.Dispose();
            Assert.Equal(2, vm.AllEnhancements.Count);
            Assert.Null(vm.GetResult().ShellID);
        }

        [Fact]
        public void Edit_SavesFractionalFactors()
        {
            var vm = Launch(ExchangerSide.Shell, 2, 0);
            // Only the first point is changed to fractional values; Knurled's second point,
            // 200:4:8, is saved unchanged.
            vm.DataSheet[0][0] = "100.5"; vm.DataSheet[1][0] = "0.25"; vm.DataSheet[2][0] = "1.5";
            vm.EditCommand.Execute(null);
            var data = new Enhancements(tab.App.ATVService as IATVService).GetEnhancementDataItems(ExchangerSide.Shell, 2);
            Assert.Equal(new[] { "100.5:0.25:1.5", "200:4:8" }, data.Select(d => d.Re + ":" + d.Co + ":" + d.F));
        }

        [Fact]
        public void Queries_MapListNumbersToIds_AndReadNamesAndDataRows()
        {
            // The model is queried directly, without the dialog.
            var model = new Enhancements(tab.App.ATVService as IATVService);
            model.GetAllEnhancementNames(out string[] shell, out string[] tube);
            Assert.Equal(new[] { "Fluted", "Knurled" }, shell);
            Assert.Equal(new[] { "Twisted" }, tube);
            // Numbers 0 and 1 are not list entries; 2 is the first item.
            Assert.Equal(1, model.GetInternalID(ExchangerSide.Shell, 1));
            Assert.Equal(2, model.GetInternalID(ExchangerSide.Shell, 3));
            Assert.Equal(9, model.GetInternalID(ExchangerSide.Tube, 9));
            // Number 1 names no entry, so its ID is empty; tube number 2 is the first tube item,
            // Twisted.
            Assert.Equal("", model.GetID(ExchangerSide.Shell, 1));
            Assert.Equal("T1", model.GetID(ExchangerSide.Tube, 2));
            var data = model.GetEnhancementDataItems(ExchangerSide.Shell, 2);
            Assert.Equal(new[] { "100:3:7", "200:4:8" }, data.Select(d => d.Re + ":" + d.Co + ":" + d.F));
            // An undefined side gives null, not an empty list.
            Assert.Null(model.GetEnhancementDataItems(ExchangerSide.Undefined, 2));
        }
    }
}
