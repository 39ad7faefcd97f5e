/*
 * Tests the variable explorer through a form built by the Form helper. The explorer's rows follow
 * the form's edit boxes, and its title joins the VariableList label with the name passed in.
 * LoadLanguage rereads the column headers from the service labels and raises a change for each.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.VariableExplorer;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The variable explorer's model as the launcher builds and refreshes it (the window itself is WPF).
    /// </summary>
    public class VariableExplorerTests
    {
        /// <summary>A one-tab form with an edit box per variable.</summary>
        private static FormViewModelBase Form(ATVApp app, params string[] variables)
        {
            // Each call clears the app's edit view models before it registers new ones against the
            // tab.
            EDREditViewModel.ClearEDREditViewModels(app);
            var tab = new FormTabViewModelBase(app);
            foreach (var variable in variables)
            {
                var bag = new EDRPropertyBag();
                // Each box is made from a property bag that names its variable and the tab it sits
                // on.
                bag.WriteProperty("Variable", variable);
                bag.WriteProperty("TabViewModel", tab);
                EDREditViewModel.GetEDREditViewModel(app, bag);
            }
            return new FormViewModelBase(new[] { tab });
        }

        [Fact]
        public void VarList_FollowsTheForm_OnRefresh_AndHeadersChangeOnLoadLanguage()
        {
            var service = new ATVService(Path.GetTempPath());
            service.Labels["TempIn"] = "Inlet temperature";
            service.Labels["VariableList"] = "Variables";
            var app = new ATVApp(service, "Shell");
            app.AddScalar("TempIn", 25);
            app.AddScalar("Duty", 100);

            var explorer = new VarExplorer(app, Form(app, "TempIn", "Duty"), "Process");
            // Rows follow the form's order, with the label as description and the value as text.
            Assert.Equal(new[] { "TempIn", "Duty" }, explorer.VarList.Select(v => v.Name));
            Assert.Equal("Inlet temperature", explorer.VarList[0].Description);
            Assert.Equal("25", explorer.VarList[0].Value);
            Assert.Equal("Variables - Process", explorer.Title);

            // Refresh replaces the rows; without a form it only empties the list.
            explorer.Refresh(app, Form(app, "Duty"), "Duty");
            Assert.Equal(new[] { "Duty" }, explorer.VarList.Select(v => v.Name));
            Assert.Equal("Variables - Duty", explorer.Title);
            // A null form empties the list but keeps the last title, not "None".
            explorer.Refresh(app, null, "None");
            Assert.Empty(explorer.VarList);
            Assert.Equal("Variables - Duty", explorer.Title);

            var changed = new List<string>();
            explorer.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            service.Labels["Name"] = "Nom";
            explorer.LoadLanguage();
            Assert.Equal("Nom", explorer.NameHeader);
            // The header changes are raised in this order.
            Assert.Equal(new[] { "NameHeader", "TypeHeader", "ValueHeader", "DescriptionHeader" }, changed);
        }
    }
}
