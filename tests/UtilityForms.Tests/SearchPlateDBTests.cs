// Tests of the plate databank search: default databank and the user's PlateUserDB.MDF, files the test makes.
using System;
using System.IO;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.SearchPlateDB;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    public class SearchPlateDBTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets new databanks and a new view
        /// model.
        /// </summary>
        private readonly SearchPlateDBViewModel vm;
        private readonly string userDb;

        public SearchPlateDBTests()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Default databank: Alfa (ID 1) and Beta (ID 2), and one plate A1 for Alfa in unit
            // system 1 with chevron angles 30 and 60.
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(root, "Default.MDF"),
                "INSERT INTO Manufacturers VALUES (1, 'Alfa'), (2, 'Beta');" +
                "INSERT INTO Plates (PlateID, ManufacturerID, PlateCode, PlateThickness, UnitSystem) VALUES (1, 1, 'A1', 3, 1);" +
                "INSERT INTO ChevronAngles VALUES (1, 30), (1, 60);");
            // User databank in the customised folder set below: IDs 12 Zeta, 11 Gamma and 13 Alfa,
            // so Alfa repeats a default name under another ID; G1 and Z1 are in unit system 2, and
            // Z1 has two angles.
            userDb = TestHost.CreateDatabank(Path.Combine(root, "User", "PlateUserDB.MDF"),
                "INSERT INTO Manufacturers VALUES (12, 'Zeta'), (11, 'Gamma'), (13, 'Alfa');" +
                "INSERT INTO Plates (PlateID, ManufacturerID, PlateCode, PlateThickness, UnitSystem) VALUES (101, 11, 'G1', 2, 2), (102, 12, 'Z1', 4, 2);" +
                "INSERT INTO ChevronAngles VALUES (101, 45), (102, 25), (102, 65);");
            // The settings folder and the customised database folder are set before the view model
            // is built.
            ConfigHelper.SettingsFolder = root;
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = Path.Combine(root, "User");
            // As UtitlityLauncher.LaunchSearchPlateDB builds it.
            vm = new SearchPlateDBViewModel(new PlateDB(new ATVApp(new ATVService(root), "Aple")));
        }

        /// <summary>
        /// Runs the SQL with no parameters against the databank file named by db, for rows a single
        /// test adds after the view model exists.
        /// </summary>
        private static void Insert(string db, string sql) => DatabaseHelper2.Instance.PerformCommandParameters(sql, null, db);

        [Fact]
        public void Launch_ListsDefaultThenStarredUserManufacturers_AndADefaultPlateFillsTheResult()
        {
            // User names in ID order; one the default databank has is left out.
            Assert.Equal(new[] { "Alfa", "Beta", "*Gamma", "*Zeta" }, vm.Manufacturers);
            vm.Result.Manufacturer = "Alfa";
            Assert.Equal(new[] { "A1" }, vm.Plates);
            // A default plate shows unstarred values, thickness as text and mm for unit system 1.
            vm.Result.Plate = "A1";
            Assert.Equal("3", vm.Result.PlateThickness);
            Assert.Equal("mm", vm.Result.LongUnit);
            // Both angles of A1 are listed, and the first, 30, is also the other chevron angle.
            Assert.Equal(new[] { "30", "60" }, vm.Result.Angles);
            Assert.Equal("30", vm.Result.OtherChevronAngle);
        }

        [Fact]
        public void StarredUserManufacturer_GivesStarredPlateDimensionsAndAngles()
        {
            // Every value from the user databank carries a leading star: manufacturer, plates,
            // dimensions and angles.
            vm.Result.Manufacturer = "*Gamma";
            Assert.Equal(new[] { "*G1" }, vm.Plates);
            vm.Result.Plate = "*G1";
            Assert.Equal("*2", vm.Result.PlateThickness);
            // Unit system 2 gives inches.
            Assert.Equal("in", vm.Result.LongUnit);
            Assert.Equal("*45", vm.Result.ChevronAngle);
            // With a single angle, G1's 45 serves as both chevron and other angle.
            Assert.Equal(new[] { "*45" }, vm.Result.otherangles);
        }

        [Fact]
        public void AnotherManufacturer_ReplacesThePlates_AndAUserPlateWithTwoAnglesSplitsThem()
        {
            // As the view's combo boxes do: index first, then the item.
            vm.Result.Manufacturer = vm.Manufacturers[vm.ManufacturerIndex];
            // Index 3 is *Zeta: default names first, then starred user names.
            vm.ManufacturerIndex = 3;
            vm.Result.Manufacturer = vm.Manufacturers[3];
            Assert.Equal(new[] { "*Z1" }, vm.Plates);
            // Z1 is the only plate, so PlateIndex points at it.
            vm.Result.Plate = vm.Plates[vm.PlateIndex];
            Assert.Equal("*4", vm.Result.PlateThickness);
            // UnitSystem 2 in the databank reads back as UnitsSystem 1, with ft2 for area.
            Assert.Equal(1, vm.Result.UnitsSystem);
            Assert.Equal("ft2", vm.Result.AreaUnit);
            // Z1's two angles split: the first, 25, goes to Angles and the second, 65, to the
            // other angles.
            Assert.Equal(new[] { "*25" }, vm.Result.Angles);
            Assert.Equal(new[] { "*65" }, vm.Result.otherangles);
            Assert.Equal("*65", vm.Result.OtherChevronAngle);
        }
    
        [Fact]
        public void AManufacturerListsOnceTheUserPlatesOfItsName_WhateverCharactersTheNameHas()
        {
            // Delta takes ID 1, which is Alfa's ID in the default databank, and A&B has an
            // ampersand in its name.
            Insert(userDb, "INSERT INTO Manufacturers VALUES (1, 'Delta'), (14, 'A&B');" +
                "INSERT INTO Plates (PlateID, ManufacturerID, PlateCode) VALUES (103, 13, 'A2'), (104, 1, 'D1'), (105, 14, 'E1');");
            vm.Result.Manufacturer = "Alfa";
            // Alfa lists its default A1 and the user plate under the user's own Alfa ID 13, once
            // each; Delta's D1 does not come in through the shared ID 1.
            Assert.Equal(new[] { "A1", "*A2" }, vm.Plates);
            vm.Result.Manufacturer = "*A&B";
            // The ampersand does not break the plate lookup for *A&B.
            Assert.Equal(new[] { "*E1" }, vm.Plates);
        }

        [Fact]
        public void APlateIsReadFromItsManufacturerAndDatabank_WithItsOwnAngles()
        {
            Insert("", "INSERT INTO Plates (PlateID, ManufacturerID, PlateCode, PlateThickness, UnitSystem) VALUES (2, 2, 'A1', 5, 1), (3, 2, 'B.2', 6, 1);");
            Insert(userDb, "INSERT INTO Plates (PlateID, ManufacturerID, PlateCode, PlateThickness, UnitSystem) VALUES (1, 13, 'A2', 7, 2), (2, 12, 'Z2', 8, 2);" +
                "INSERT INTO ChevronAngles VALUES (1, 35), (2, 40);");
            // Beta now also has an A1 with thickness 5, and a plate B.2 with a dot in its code.
            vm.Result.Manufacturer = "Beta";
            vm.Result.Plate = "A1";
            // A1 under Beta reads 5, not Alfa's 3, and gets none of Alfa's angles 30 and 60.
            Assert.Equal("5", vm.Result.PlateThickness);
            Assert.Empty(vm.Result.Angles);
            vm.Result.Plate = "B.2";
            Assert.Equal("6", vm.Result.PlateThickness);
            vm.Result.Manufacturer = "Alfa";
            // User plate A2 has PlateID 1, the ID of the default A1, yet its angles come only from
            // the user databank: 35, not 30 or 60.
            vm.Result.Plate = "*A2";
            Assert.Equal("*7", vm.Result.PlateThickness);
            Assert.Equal(new[] { "*35" }, vm.Result.Angles);
        }
    }
}
