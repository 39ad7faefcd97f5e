using System;
using System.IO;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.TeamsCustMat;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The custom-material dialog's view model over the UTILITIES scalars that GetTeamsMatSpec loads
    /// before the dialog and reads back after OK.
    /// </summary>
    public class TeamsCustMatViewModelTests
    {
        [Fact]
        public void Dialog_ShowsTheMaterialScalars_WritesEditsBack_AndRebindsForTheNextMaterial()
        {
            var service = new ATVService(Path.GetTempPath());
            service.Lists["tMatType"] = new ATVList().Add(1, "Carbon steel").Add(2, "Stainless steel");
            service.Lists["tMatClass"] = new ATVList().Add(1, "Plate").Add(3, "Tube");
            var utility = new ATVApp(service, "UTILITIES");
            utility.AddScalar("tMatName", "Alloy X");
            utility.AddScalar("tMatType", 2);
            utility.AddScalar("tMatClass", 3);
            utility.AddScalar("tMatCost", 1.5f);
            utility.AddScalar("tMatDen", 7900f);

            var vm = new frmTeamsCustMatViewModel(utility);

            Assert.Equal("Alloy X", vm.tMatName.Text);
            Assert.Equal("Stainless steel", vm.tMatType.Selection.Text);
            Assert.Equal(3, vm.tMatClass.Selection.KeyInServer);
            // The app has no tMatChart: only that control stays unbound.
            Assert.Null(vm.tMatChart);

            vm.tMatClass.Selection = vm.tMatClass.SourceCollection[0];
            vm.tMatCost.Text = "2";
            Assert.Equal(1, Convert.ToInt32(utility.Scalars["tMatClass"].get_Value("")));
            Assert.Equal(2f, Convert.ToSingle(utility.Scalars["tMatCost"].get_Value("")));

            // The next material's values are loaded into the scalars; a new dialog shows them and
            // not the selection cached by the first one.
            utility.Scalars["tMatType"].set_Value("", 1);
            var next = new frmTeamsCustMatViewModel(utility);
            Assert.Equal("Carbon steel", next.tMatType.Selection.Text);
        }
    }
}
