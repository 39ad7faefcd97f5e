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
            // Each test builds its databank under a fresh folder in the temp directory, so no file
            // from another test or run is reused; the same root is passed to ATVService below.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // DefaultDatabasePath is static and shared by every test, which is why the assembly
            // runs tests one at a time. TubeTypes gives two vendors, 1 Wolverine and 2 Wieland,
            // and the Wieland tube is inserted first.
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(root, "DAT", "MDF", "Default.MDF"),
                "INSERT INTO TubeTypes VALUES (1, 'Wolverine', 1, 748, 'Copper'), (2, 'Wieland', 1, 1024, 'CuNi');" +
                "INSERT INTO Tubes (tubeType, tubeOD, tubeWallThickness, CatalogueNo) VALUES (2, 19.05, 1.2, 'W-19'), (1, 15.88, 1.0, 'V-16'), (1, 19.05, 1.0, 'V-19');");
            // As UtitlityLauncher.LaunchSearchLowFinTubes builds it.
            var vm = new SearchLowFinTubesViewModel(new LowFinTubes(new ATVService(root)));

            // Vendors follow an "All" entry, in TubeTypes ID order.
            Assert.Equal(new[] { "All", "Wolverine", "Wieland" }, vm.AllVendors);
            // The listing is not in insertion order: Wolverine's type 1 tubes by OD, 15.88 then
            // 19.05, and then Wieland's W-19.
            Assert.Equal(new[] { "V-16", "V-19", "W-19" }, vm.TubeList.Cast<DataRowView>().Select(r => r["CatalogueNo"]));
            // tubeID runs 1, 2, 3 down the listed rows as long values, although W-19 was inserted
            // first.
            Assert.Equal(new object[] { 1L, 2L, 3L }, vm.TubeList.Cast<DataRowView>().Select(r => r["tubeID"]));

            // Choosing a vendor filters TubeList to that vendor's rows, here one.
            vm.SelectedVendor = "Wieland";
            vm.SelectedGridRow = vm.TubeList.Cast<DataRowView>().Single();
            // Selecting the row fills the material from the vendor's TubeTypes row.
            Assert.Equal("CuNi", vm.Selectedtubematerial);
            var result = vm.GetResult();
            // The result carries the vendor's type ID and its fins value 1024 from TubeTypes.
            Assert.Equal(2, result.TubeType);
            Assert.Equal(1024d, result.FinsPerInch);
            Assert.Equal("Wieland", result.Vendor);
        }

        [Fact]
        public void UsUnits_ConvertTheTableAndHeaders_AndGetResultGivesSIValues()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(root, "DAT", "MDF", "Default.MDF"),
                "INSERT INTO TubeTypes VALUES (1, 'O''Neil', 1, 1000, 'Copper'), (2, 'Wieland', 1, 748, 'CuNi');" +
                "INSERT INTO Tubes (tubeType, tubeOD, AreaAo, CatalogueNo) VALUES (1, 25.4, 0.3048, 'N-25'), (2, 19.05, 0.2, 'W-19');");
            var vm = new SearchLowFinTubesViewModel(new LowFinTubes(new ATVService(root)));
            // A quote in the vendor name is kept in the filter.
            vm.SelectedVendor = "O'Neil";
            var row = vm.TubeList.Cast<DataRowView>().Single();

            // Unit set 2 converts the rows in place: OD 25.4 mm becomes 1 in, fpm 1000 becomes
            // 25.4 (1000 × 0.0254), AreaAo 0.3048 becomes 1 ft2/ft, and the NULL wall thickness
            // stays DBNull.
            vm.SelectedUnit = 2;
            Assert.Equal(1, (double)row["tubeOD"], 9);
            Assert.Equal(25.4, (double)row["fpm"], 9);
            Assert.Equal(1, (double)row["AreaAo"], 9);
            Assert.Equal(DBNull.Value, row["tubeWallThickness"]);
            // The headers switch to US unit labels with the same change.
            Assert.Equal("Tube OD (in)", vm.ColumnHeadTubeOD);
            Assert.Equal("Fins per inch", vm.ColumnHeadFinsPer);
            Assert.Equal("Area Outside Ao (ft2/ft)", vm.ColumnHeadAreaOutsideAo);

            // GetResult reads the chosen row but returns SI values, not the converted figures in
            // the grid: 25.4, 1000 and 0.3048.
            vm.SelectedGridRow = row;
            var result = vm.GetResult();
            Assert.Equal(25.4, result.OD, 9);
            Assert.Equal(1000, result.FinsPerInch, 9);
            Assert.Equal(0.3048, result.AreaAo, 9);
        }
    }
}
