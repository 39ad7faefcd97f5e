/*
 * Drives the chemical databank maintenance view model over a private databank written afresh for
 * each test under a temporary root. The constructor points the static DatabaseHelper2 path and
 * ConfigHelper settings at that root, registers a UTILITIES app with the arrays the view model
 * fills, and builds the view model over the service. Tests load components with Select, edit grids
 * or run commands, and call Update. They then read the working files left in Temp byte by byte, or
 * reselect components to see what loads back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance;
using DatabaseManager;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The chemical databank maintenance over a user databank the test writes: ID lines, 184-byte fixed records,
    /// 48-byte equation records.
    /// </summary>
    public class ChemDBMaintenanceTests
    {
        private readonly string temp;
        private readonly ATVApp utilities;
        private readonly ChemDBMaintenanceViewModel vm;

        public ChemDBMaintenanceTests()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string pda = Directory.CreateDirectory(Path.Combine(root, "DAT", "PDA")).FullName;
            string custom = Directory.CreateDirectory(Path.Combine(root, "Custom")).FullName;
            // The databank path is static, so each test instance points it at its own new databank
            // under root.
            DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(Path.Combine(root, "Default.MDF"));
            ConfigHelper.SettingsFolder = root;
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = custom;
            foreach (var name in new[] { "BJAC", "DIPP" })
                foreach (var kind in new[] { "ID", "FX", "VA" })
                    File.WriteAllText(Path.Combine(pda, "D_" + kind + name + ".PDA"), "");
            // The last field of each ID line is the component's record number, 1 to 3, in the
            // fixed file.
            File.WriteAllLines(Path.Combine(pda, "D_IDPRIV.PDA"), new[] { Id("U1", "H2O", "WATER", 1), Id("U2", "C2H6O", "ETHANOL", 2), Id("U3", "CH4O", "METHANOL", 3) });
            using (var fixedData = new BinaryWriter(File.Create(Path.Combine(pda, "D_FXPRIV.PDA"))))
            {
                Record(fixedData, 18.015f, 1); // WATER: liquid density equations 1 -> 2
                // 0 leaves ETHANOL without equations, while METHANOL's chain starts at equation 3.
                Record(fixedData, 46.07f, 0);
                Record(fixedData, 32.04f, 3);
            }
            using (var equations = new BinaryWriter(File.Create(Path.Combine(pda, "D_VAPRIV.PDA"))))
            {
                // The last field links to the next equation and 0 ends a chain, so WATER has
                // equations 1 and 2 and METHANOL only equation 3.
                Equation(equations, 1000, 0, 2);
                Equation(equations, 900, -0.05f, 0);
                Equation(equations, 800, -0.8f, 0);
            }
            temp = Directory.CreateDirectory(Path.Combine(root, "Temp")).FullName;
            var service = new ATVService(root, temp);
            utilities = new ATVApp(service, "UTILITIES");
            // The view model is given only the service, so the app is registered under UTILITIES
            // for its arrays to be the ones these tests read.
            service.Apps["UTILITIES"] = utilities;
            // Index 1 of MolWt holds the loaded component's molecular weight, and index n of each
            // Eq array holds its n-th equation.
            foreach (var name in "CompID,CompName,CompFormula,CompSynonym,MolWt,MolVol,CrtTemp,CrtPress,CrtVol,CrtComp,MeltTemp,BoilTemp,EqTempLow,EqTempHi,EqKey,EqC1,EqC2,EqC3,EqC4,EqC5".Split(','))
                utilities.AddArray(name);
            utilities.AddScalar("TempVaryProperty");
            utilities.AddScalar("PQBuff");
            vm = new ChemDBMaintenanceViewModel(service);
        }

        /// <summary>
        /// 10 + 16 + 40 + 16 + 4 = 86 characters, so the name starts at 26 and the record number at
        /// 82, the offsets read after Update.
        /// </summary>
        private static string Id(string id, string formula, string name, int record)
            => id.PadRight(10) + formula.PadRight(16) + name.PadRight(40) + name.PadRight(16) + record.ToString().PadRight(4);

        // Molecular weight in slot 1; the liquid density (property 2) chain starts at entry.
        private static void Record(BinaryWriter writer, float molWt, int entry)
        {
            // 26 slots of a float and a byte make 130 bytes, the 13 ints 52 and the short 2, so
            // each record is 184 bytes.
            for (int i = 0; i < 26; i++)
            {
                writer.Write(i == 0 ? molWt : 0f);
                writer.Write((byte)0);
            }
            for (int i = 0; i < 13; i++)
                writer.Write(i == 1 ? entry : 0);
            writer.Write((short)0);
        }

        // C1 = c1 and C2 = c2 between 300 and 400, key 0.
        private static void Equation(BinaryWriter writer, float c1, float c2, int next)
        {
            // Eight coefficients make 32 bytes, the two temperature bounds 8, and the key and next
            // link 8, so each equation is 48 bytes.
            for (int i = 0; i < 8; i++)
                writer.Write(i == 0 ? c1 : i == 1 ? c2 : 0f);
            writer.Write(300f);
            writer.Write(400f);
            writer.Write(0);
            writer.Write(next);
        }

        private void Select(string name)
        {
            // Single throws unless exactly one listed component has the name, and the change
            // handler is then called directly.
            vm.LvwListSelectedItem = vm.LvwListSource.Single(c => c.Name == name);
            vm.lvwList_SelectedItemChanged();
        }

        private void Update()
        {
            try
            {
                vm.UpdateCommand.Execute(null);
            }
            catch (PlatformNotSupportedException)
            {
                // Copying the working files over the databank sets Windows owner rights, which Mono lacks: the working
                // files are checked.
            }
        }

        [Fact]
        public void AddPasteAndUpdate_WriteTheNewComponentAsANewRecord_AndTheLastRecordLoads()
        {
            // WATER, with two equations, is shown before METHANOL, which has one, and the file
            // size checked below depends on WATER's second not carrying over.
            Select("WATER");
            Select("METHANOL"); // the file's last record
            Assert.Equal("32.04", utilities.Arrays["MolWt"].get_szValues(1));
            vm.CopyCommand.Execute(null);

            // AddNewComponent is not public, so it is invoked by reflection with the new name.
            typeof(ChemDBMaintenanceViewModel).GetMethod("AddNewComponent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, new object[] { "TOLUENE" });
            Assert.Equal("", utilities.Arrays["MolWt"].get_szValues(1));
            Assert.True(vm.UpdateCommand.CanExecute(null));
            // Paste gives TOLUENE the METHANOL values copied above, and the molecular weight is
            // then overwritten in the grid.
            vm.PasteCommand.Execute(null);
            vm.GrdFixVM.Data.Rows[0]["MolWt"] = "92.14";
            Update();

            // U4 is the next ID after U1 to U3.
            string idLine = File.ReadAllLines(Path.Combine(temp, "D_IDPRIV.PDA")).Single(l => l.StartsWith("U4"));
            Assert.Equal(new[] { "TOLUENE", "4" }, new[] { idLine.Substring(26, 40).Trim(), idLine.Substring(82).Trim() });
            byte[] fixedData = File.ReadAllBytes(Path.Combine(temp, "D_FXPRIV.PDA"));
            Assert.Equal(4 * 184, fixedData.Length);
            // The fourth record starts at 3 * 184 = 552, and its first float is the molecular
            // weight.
            Assert.Equal(92.14f, BitConverter.ToSingle(fixedData, 3 * 184));
            // METHANOL's one equation only: not the second of WATER shown before it, nor a row counted from its C2.
            Assert.Equal(4 * 48, new FileInfo(Path.Combine(temp, "D_VAPRIV.PDA")).Length);

            Select("WATER");
            Select("TOLUENE");
            Assert.Equal("92.14", utilities.Arrays["MolWt"].get_szValues(1));
            // TOLUENE's pasted equation has METHANOL's C1 of 800, and no second equation follows
            // it.
            Assert.Equal("800", utilities.Arrays["EqC1"].get_szValues(1));
            Assert.Equal("", utilities.Arrays["EqC1"].get_szValues(2));

            // A second row typed with C1 only adds one equation, whose C2 is 0 and not that of WATER's second.
            var row = vm.GrdVaryVM.Data.NewRow();
            row["EqTempLow"] = "400";
            row["EqTempHi"] = "500";
            row["EqC1"] = "700";
            Update();
            byte[] equations = File.ReadAllBytes(Path.Combine(temp, "D_VAPRIV.PDA"));
            Assert.Equal(5 * 48, equations.Length);
            // The fifth equation starts at 4 * 48 = 192, with C1 there and C2 at 196.
            Assert.Equal(new[] { 700f, 0f }, new[] { BitConverter.ToSingle(equations, 4 * 48), BitConverter.ToSingle(equations, 4 * 48 + 4) });
        }

        [Fact]
        public void Update_DropsAClearedCoefficientAndAClearedLastEquation()
        {
            Select("WATER");
            // Row 1 is WATER's second equation, whose C2 was -0.05.
            vm.GrdVaryVM.Data.Rows[1]["EqC2"] = "";
            Update();
            // Selecting another component and then WATER again reloads WATER from what Update
            // wrote.
            Select("METHANOL");
            Select("WATER");
            Assert.Equal(new[] { "900", "" }, new[] { utilities.Arrays["EqC1"].get_szValues(2), utilities.Arrays["EqC2"].get_szValues(2) });

            // Clearing all four fields of the row drops that equation, leaving WATER with equation
            // 1 only.
            foreach (var name in new[] { "EqTempLow", "EqTempHi", "EqKey", "EqC1" })
                vm.GrdVaryVM.Data.Rows[1][name] = "";
            Update();
            Select("METHANOL");
            Select("WATER");
            Assert.Equal(new[] { "1000", "" }, new[] { utilities.Arrays["EqC1"].get_szValues(1), utilities.Arrays["EqC1"].get_szValues(2) });
        }
    }
}
