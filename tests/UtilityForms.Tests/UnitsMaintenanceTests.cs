// Tests of the units maintenance: frmCustUOMViewModel over a UOM.MDF the test makes, copied into the customised folder.
using System;
using System.Data;
using System.IO;
using System.Linq;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.UnitsMaintenance;
using BelneLia.EDR.Infrastructure.Events;
using DatabaseManager;
using Microsoft.Practices.Composite.Events;
using Unity;
using Xunit;

namespace UtilityForms.Tests
{
    // ConfigHelper is one static instance: tests that set it run in this collection, one at a time.
    [Collection("ConfigHelper")]
    public class UnitsMaintenanceTests
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ATVService _service;
        private readonly UnityContainer _container = new UnityContainer();
        /// <summary>
        /// Counts ViewClosedEvent publications, that is, how often the dialog closed.
        /// </summary>
        private int _closed;

        public UnitsMaintenanceTests()
        {
            // The service starts with DefaultUnits 2, which OK must change and Cancel must leave
            // alone.
            _service = new ATVService(Path.Combine(_root, "Program")) { DefaultUnits = 2 };
            // The stock UOM.MDF lies under the program folder, while Table reads the customised
            // copy. tblLength is created here, with an mm^2 row for the display check.
            TestHost.CreateDatabank(Path.Combine(_root, "Program", "DAT", "MDF", "UOM.MDF"),
                "CREATE TABLE [tblLength] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);" +
                "INSERT INTO PQCategory VALUES ('Length','ft','m','mm','ft','m','mm'),('Temperature','F','C','C','F','C','C')," +
                "('Currency','Dollar(US)','Dollar(US)','Dollar(US)','Dollar(US)','Dollar(US)','Dollar(US)');" +
                "INSERT INTO tblLength VALUES (1,'m',1,2),(2,'ft',0.3048,2),(3,'mm^2',0.001,1);" +
                "INSERT INTO tblTemperature VALUES (1,'K',1,1),(2,'C',1,1),(3,'F',0.5556,1);" +
                "INSERT INTO tblCurrency VALUES (1,'Dollar(US)',1,2),(2,'Euro(EU)',0.9,2),(4,'Crown',7,2);");
            ConfigHelper.SettingsFolder = Path.Combine(_root, "Settings");
            // The customised folder must exist before the view model copies the file into it.
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = Directory.CreateDirectory(Path.Combine(_root, "Custom")).FullName;
            _container.RegisterInstance<IEventAggregator>(new EventAggregator());
            // Closing is published on this aggregator, so _closed counts closes.
            _container.Resolve<IEventAggregator>().GetEvent<ViewClosedEvent>().Subscribe(e => _closed++);
        }

        private DataTable Table(string name) => DatabaseHelper2.Instance.GetEntireDataTable(name, Path.Combine(_root, "Custom", "UOM.MDF"));

        [Fact]
        public void AddEditDefaultAndOk_WriteTheCustomisedUomFile_AndSetDefaultUnits()
        {
            var vm = new frmCustUOMViewModel(_service, _container);
            // Categories are sorted by name, and the default-set index is DefaultUnits minus one:
            // 2 gives 1.
            Assert.Equal(new[] { "Currency", "Length", "Temperature" }, vm.ListBoxPQs);
            Assert.Equal(1, vm.cmbDefaultSetSelectedIndex);

            // The view sets the selected item, then its SelectionChanged runs the command.
            vm.dbcCategorySelectedItem = "Length";
            vm.dbcCategory_SelectionChangedCommand.Execute("Length");
            // Units are listed in ID order, with mm^2 shown as mm².
            Assert.Equal(new[] { "m", "ft", "mm²" }, vm.ListBoxUOMs);
            vm.dbcUnitText = "ft";
            // Add is enabled only for a unit name the category does not have yet.
            Assert.False(vm.cmdAddIsEnabled);
            vm.dbcUnitText = "yd";
            Assert.True(vm.cmdAddIsEnabled);
            vm.cmdAdd_Command.Execute(null);
            vm.txtEquText = "0.9144";
            vm.txtEqu_KeyUpCommand.Execute(null);
            // Adding writes the row at once, and the equivalent value is written on key-up.
            DataRow yd = Table("tblLength").Rows.Cast<DataRow>().Single(r => (string)r["Unit"] == "yd");
            Assert.Equal(5, yd["ID"]);
            Assert.Equal(0.9144, yd["Equivalent Value"]);
            // A number still being typed ("-") is not written.
            vm.txtEquText = "-";
            vm.txtEqu_KeyUpCommand.Execute(null);
            // Rows[3] is yd, after the three stock rows.
            Assert.Equal(0.9144, Table("tblLength").Rows[3]["Equivalent Value"]);
            // A unit the user added can be removed.
            Assert.True(vm.cmdRemoveIsEnabled);

            vm.dblCategorySelectedItem = "Length";
            vm.dblCategory_SelectionChangedCommand.Execute("Length");
            Assert.True(vm.dbcDefault4IsEnabled);
            // The fourth default set reads the User1 column, ft for Length, and choosing yd writes
            // it back to PQCategory.
            Assert.Equal("ft", vm.dbcDefault4SelectedItem);
            vm.dbcDefault4SelectedItem = "yd";
            vm.dbcDefault_DropDownClosedCommand.Execute(vm.dbcDefault4LabelContent);
            Assert.Equal("yd", Table("PQCategory").Rows.Cast<DataRow>().Single(r => (string)r["Category"] == "Length")["User1"]);

            // Index 3 becomes DefaultUnits 4, and OK also reloads the units once and closes once.
            vm.cmbDefaultSetSelectedIndex = 3;
            vm.btnOK_Command.Execute(null);
            Assert.Equal(4, _service.DefaultUnits);
            Assert.Equal(1, _service.UomReloads);
            Assert.Equal(1, _closed);
            // Reassigning the folder and then reading DefaultUnits checks that OK stored 4 in the
            // settings and not only in the service.
            ConfigHelper.SettingsFolder = ConfigHelper.SettingsFolder;
            Assert.Equal(4, ConfigHelper.GetConfigHeper().SettingsSection.Settings.DefaultUnits);
        }

        [Fact]
        public void StockAndUserUnits_TemperatureBase_CurrencyRules_AndCancel()
        {
            var vm = new frmCustUOMViewModel(_service, _container);
            vm.dbcCategorySelectedItem = "Temperature";
            vm.dbcCategory_SelectionChangedCommand.Execute("Temperature");
            // Temperature's base unit here is C.
            Assert.Equal("C", vm.lblBaseUnitContent);

            // A stock unit: only its decimals can change, and it cannot be removed.
            vm.dbcUnitLB_SelectionChangedCommand.Execute("F");
            // For the stock unit F the factor box is disabled but decimals still save, and "-"
            // keeps the last value, 3.
            Assert.False(vm.txtEquIsEnabled);
            Assert.False(vm.cmdRemoveIsEnabled);
            vm.txtDecimalText = "3";
            vm.txtDecimal_KeyUpCommand.Execute(null);
            Assert.Equal(3, Table("tblTemperature").Rows[2]["Decimal"]);
            vm.txtDecimalText = "-";
            vm.txtDecimal_KeyUpCommand.Execute(null);
            Assert.Equal(3, Table("tblTemperature").Rows[2]["Decimal"]);

            // Currency: the unit with ID 1 keeps its factor; a unit outside the stock names can be removed.
            vm.dbcCategorySelectedItem = "Currency";
            vm.dbcCategory_SelectionChangedCommand.Execute("Currency");
            vm.dbcUnitLB_SelectionChangedCommand.Execute("Dollar(US)");
            Assert.False(vm.txtEquIsEnabled);
            vm.dbcUnitLB_SelectionChangedCommand.Execute("Euro(EU)");
            Assert.True(vm.txtEquIsEnabled);
            Assert.False(vm.cmdRemoveIsEnabled);
            // Crown is not among the stock names, so it can be removed.
            vm.dbcUnitLB_SelectionChangedCommand.Execute("Crown");
            Assert.True(vm.cmdRemoveIsEnabled);

            vm.cmbDefaultSetSelectedIndex = 0;
            // Cancel closes without applying index 0, so DefaultUnits stays 2.
            vm.btnCancel_Command.Execute(null);
            Assert.Equal(1, _closed);
            Assert.Equal(2, _service.DefaultUnits);
        }
    }
}
