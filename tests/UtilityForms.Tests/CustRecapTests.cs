// Tests of the recap customisation: CustRecapViewModel over an app's recap arrays and RecapVariables.
using ATVInterfaces;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.CustRecap;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// Each test builds its own service and Tasc app, so the tests share no recap state.
    /// </summary>
    public class CustRecapTests
    {
        /// <summary>An app with recap arrays A, B, C (Alpha, Beta, Gamma), RecapCaseAttr, and RecapVariables holding A.</summary>
        private static ATVApp MakeApp(ATVService service)
        {
            // Recap descriptions are keyed by the app name and the array name joined with a bar.
            var app = new ATVApp(service, "Tasc");
            // RecapCaseAttr is a recap array too, yet its Case description is not in the source
            // list the first test checks.
            foreach (var name in new[] { "A", "B", "C", "RecapCaseAttr" })
                app.RecapArrays.Add(name, new ATVArray(service, name));
            service.RecapDescriptions["Tasc|A"] = "Alpha";
            service.RecapDescriptions["Tasc|B"] = "Beta";
            service.RecapDescriptions["Tasc|C"] = "Gamma";
            service.RecapDescriptions["Tasc|RecapCaseAttr"] = "Case";
            // RecapVariables starts out holding A, so the destination list opens as Alpha.
            app.AddArray("RecapVariables", "", "", "A");
            return app;
        }

        [Fact]
        public void AddAndOrder_ThenOk_RewritesRecapVariables_AndProfilesAreSavedChosenAndDeleted()
        {
            // Save writes the profile file into this user folder, as the path checked after Save
            // shows.
            var service = new ATVService("/tmp") { UserCustomizedFilesPath = "/user/" };
            var app = MakeApp(service);
            var vars = app.Arrays["RecapVariables"];
            var vm = new CustRecapViewModel(app, vars);
            Assert.Equal(new[] { "Alpha" }, vm.DestinationCollection);
            Assert.Equal(new[] { "Beta", "Gamma" }, vm.SourceCollection);
            Assert.Equal("Program", vm.AvailableProfileselection);

            vm.SourceSelection = "Gamma";
            vm.AddCommand.Execute(null);
            Assert.True(vm.UpCommand.CanExecute(null));
            // Up moves the just-added Gamma ahead of Alpha.
            vm.UpCommand.Execute(null);
            Assert.Equal(new[] { "Gamma", "Alpha" }, vm.DestinationCollection);

            // What the view's OK button now runs.
            vm.OkCommand.Execute(null);
            // OK writes the array names, not their descriptions, in list order, marks the new
            // second entry as customised, and sets the alias to Program.
            Assert.Equal(2, vars.GetNonEmptySize());
            Assert.Equal("C", vars.get_szValues(1));
            Assert.Equal("A", vars.get_szValues(2));
            Assert.Equal(ATVDataSource.ATVCustomized, ((ATVArray)vars).Sources[2]);
            Assert.Equal("Program", vars.Alias_Renamed);

            // Save stores an ATVRecap object under the typed name, with RecapVariables set to the
            // names joined by commas, and writes the user recap file.
            vm.TextRecapProfile = "Mine";
            vm.SaveProfileCommand.Execute(null);
            Assert.Equal("ATVRecapProfile.ATVRecap", app.Objects["Mine"].VType);
            Assert.Equal("C,A", app.Objects["Mine"].Value.GetProperty("RecapVariables"));
            Assert.Equal("/user/NORVEMEX_User_Recap.xml", service.SavedRecapPath);
            Assert.Contains("Mine", vm.AvailableProfilesCollection);

            // Switching profiles reloads the destination from the chosen profile, and the source
            // holds what that profile leaves out.
            vm.AvailableProfileselection = "Program";
            Assert.Equal(new[] { "Alpha" }, vm.DestinationCollection);
            vm.AvailableProfileselection = "Mine";
            Assert.Equal(new[] { "Gamma", "Alpha" }, vm.DestinationCollection);
            Assert.Equal(new[] { "Beta" }, vm.SourceCollection);

            // Deleting the selected profile removes its object and falls back to the Program list.
            vm.DeleteProfileCommand.Execute(null);
            Assert.Null(app.Objects["Mine"]);
            Assert.DoesNotContain("Mine", vm.AvailableProfilesCollection);
            Assert.Equal(new[] { "Alpha" }, vm.DestinationCollection);
        }

        [Fact]
        public void SplitDescriptions_ProgramLevels_AndTheRulesThatKeepOneVariable()
        {
            var service = new ATVService("/tmp") { UserCustomizedFilesPath = "/user/" };
            var app = MakeApp(service);
            // "x;y" on D gives two entries, D(1) and D(2).
            app.RecapArrays.Add("D", new ATVArray(service, "D"));
            // The Params[2] values set on the next lines give Program its default order: B is at
            // level 1 and C at level 3.
            service.RecapDescriptions["Tasc|D"] = "Xd;Yd";
            ((ATVArray)app.RecapArrays["B"]).Params[2] = 1;
            ((ATVArray)app.RecapArrays["C"]).Params[2] = 3;
            // A saved profile Mine that holds only A, with the array's alias set to it, makes the
            // view model open on Mine.
            var recap = new ATVRecapProfile.ATVRecap();
            recap.SetProperty("RecapVariables", "A");
            ATVINTERFACESLib.ATVObject obj = recap;
            app.Objects.Add(app, ref obj, "Mine", "ATVRecapProfile.ATVRecap", false, 0);
            app.Arrays["RecapVariables"].Alias_Renamed = "Mine";

            var vm = new CustRecapViewModel(app, app.Arrays["RecapVariables"]);
            Assert.Equal("Mine", vm.AvailableProfileselection);
            // Alpha is in Mine, so the source holds the rest, with D's description split into its
            // two parts.
            Assert.Equal(new[] { "Beta", "Gamma", "Xd", "Yd" }, vm.SourceCollection);
            // The array was a profile's, so "Program" takes the default levels: 1 (B), then stops at the missing 2.
            vm.AvailableProfileselection = "Program";
            Assert.Equal(new[] { "Beta" }, vm.DestinationCollection);
            // The Program profile can be neither saved over nor deleted, and Beta, its only
            // variable, cannot be removed.
            Assert.False(vm.SaveProfileCommand.CanExecute(null));
            Assert.False(vm.DeleteProfileCommand.CanExecute(null));
            vm.DestinationSelection = "Beta";
            Assert.False(vm.RemoveCommand.CanExecute(null));

            vm.SourceSelection = "Yd";
            vm.AddCommand.Execute(null);
            // Add all followed by remove all leaves only Beta, so one variable stays in the list.
            vm.AddAllCommand.Execute(null);
            vm.RemoveAllCommand.Execute(null);
            Assert.Equal(new[] { "Beta" }, vm.DestinationCollection);
            vm.SourceSelection = "Yd";
            vm.AddCommand.Execute(null);
            vm.OkCommand.Execute(null);
            var vars = app.Arrays["RecapVariables"];
            Assert.Equal("B", vars.get_szValues(1));
            // The second part of a split description is written as the array name with index 2.
            Assert.Equal("D(2)", vars.get_szValues(2));
            Assert.Equal("Program", vars.Alias_Renamed);
        }

        [Fact]
        public void Program_SplitsADefaultLevelDescription_AndOkWritesEachPart()
        {
            var service = new ATVService("/tmp") { UserCustomizedFilesPath = "/user/" };
            var app = MakeApp(service);
            app.RecapArrays.Add("D", new ATVArray(service, "D"));
            service.RecapDescriptions["Tasc|D"] = "Xd;Yd";
            ((ATVArray)app.RecapArrays["D"]).Params[2] = 1;
            app.Arrays["RecapVariables"].Alias_Renamed = "Mine";

            var vm = new CustRecapViewModel(app, app.Arrays["RecapVariables"]);
            vm.AvailableProfileselection = "Program";
            Assert.Equal(new[] { "Xd", "Yd" }, vm.DestinationCollection);
            vm.OkCommand.Execute(null);
            var vars = app.Arrays["RecapVariables"];
            Assert.Equal(new[] { "D(1)", "D(2)" }, new[] { vars.get_szValues(1), vars.get_szValues(2) });
        }
    }
}
