// Tests of the low-fin tube search on a default databank the test makes.
using System;
using System.Data;
using System.IO;
using System.Linq;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.SearchLowFinTubes;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    public class SearchLowFinTubesTests
    {
        [Fact]
        public void Launch_ListsVendors_JoinsTubesInOrder_AndTheChosenRowGivesTheResult()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(root, "DAT", "MDF", "Default.MDF"),
                "INSERT INTO TubeTypes VALUES (1, 'Wolverine', 1, 748, 'Copper'), (2, 'Wieland', 1, 1024, 'CuNi');" +
                "INSERT INTO Tubes (tubeType, tubeOD, tubeWallThickness, CatalogueNo) VALUES (2, 19.05, 1.2, 'W-19'), (1, 15.88, 1.0, 'V-16'), (1, 19.05, 1.0, 'V-19');");
            // As UtitlityLauncher.LaunchSearchLowFinTubes builds it.
            var vm = new SearchLowFinTubesViewModel(new LowFinTubes(new ATVService(root)));

            Assert.Equal(new[] { "All", "Wolverine", "Wieland" }, vm.AllVendors);
            Assert.Equal(new[] { "V-16", "V-19", "W-19" }, vm.TubeList.Cast<DataRowView>().Select(r => r["CatalogueNo"]));
            Assert.Equal(new object[] { 1L, 2L, 3L }, vm.TubeList.Cast<DataRowView>().Select(r => r["tubeID"]));

            vm.SelectedVendor = "Wieland";
            vm.SelectedGridRow = vm.TubeList.Cast<DataRowView>().Single();
            Assert.Equal("CuNi", vm.Selectedtubematerial);
            var result = vm.GetResult();
            Assert.Equal(2, result.TubeType);
            Assert.Equal(1024d, result.FinsPerInch);
            Assert.Equal("Wieland", result.Vendor);
        }
    }
}
