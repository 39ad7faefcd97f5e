/*
 * Tests the variable search view model. One test checks that Refresh with a new app and blank
 * search text reports a message through Trace and starts no search. Two tests call the private
 * IsMatch rule by reflection with search text, a variable and a flag. The view model's options for
 * label, value, case and whole-word matching steer IsMatch, and the tests toggle them between
 * calls.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.SearchVariable;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The search view model as the launcher builds it. The scan adds its hits and progress through
    /// Application.Current's dispatcher (WPF; Mono has neither PresentationFramework nor a working
    /// Dispatcher.Invoke), so it cannot run here: the rule it applies to each variable is checked directly.
    /// </summary>
    public class SearchVariableTests
    {
        private readonly ATVService _Service = new ATVService(Path.GetTempPath());

        [Fact]
        public void Refresh_WithAnotherApp_AndNoSearchText_ReportsIt_AndStartsNoSearch()
        {
            var vm = new SearchVariableViewModel(new ATVApp(_Service, "Shell"), null);
            var log = new StringWriter();
            // Trace output goes to a StringWriter, and the listener is removed in finally so later
            // tests do not write to it.
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // Whitespace-only text counts as no search text.
                vm.SearchText = "  ";
                vm.Refresh(new ATVApp(_Service, "Tasc"));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            listener.Flush();
            Assert.Contains(vm.NullOrEmptyStringMsg, log.ToString());
            Assert.True(vm.IsSearchCompleted);
            Assert.Empty(vm.VariableItems);
        }

        [Fact]
        public void Match_ByName_Label_AndArrayCells_AsTheOptionsSay()
        {
            _Service.Labels["TempIn"] = "Inlet temperature";
            var app = new ATVApp(_Service, "Shell");
            var temp = app.AddScalar("TempIn", 25);
            app.AddScalar("NumberOfCurves", 1);
            var cuts = app.AddArray("BaffleCut", "", "", "25", "30");
            cuts.SizePerSet = 2;
            var vm = new SearchVariableViewModel(app, null);
            var isMatch = typeof(SearchVariableViewModel).GetMethod("IsMatch", BindingFlags.NonPublic | BindingFlags.Instance);
            // The third argument is false for these ordinary app variables.
            bool Match(string text, object variable) => (bool)isMatch.Invoke(vm, new[] { text, variable, false });

            Assert.True(Match("tempin", temp));
            Assert.True(Match("INLET", temp));
            // With value search on, any array cell can match: "30" is BaffleCut's second value.
            Assert.True(Match("30", cuts));
            Assert.False(Match("31", cuts));

            // With label and value search off, only the name is compared.
            vm.IsSearchForLabel = false;
            vm.IsSearchForValue = false;
            Assert.False(Match("inlet", temp));
            Assert.False(Match("30", cuts));

            // Match case makes "tempin" fail while the substring "TempI" still matches, and whole
            // word then needs the full name.
            vm.IsSearchByMatchCase = true;
            Assert.False(Match("tempin", temp));
            Assert.True(Match("TempI", temp));
            vm.IsSearchByMatchWholeWord = true;
            Assert.False(Match("TempI", temp));
            Assert.True(Match("TempIn", temp));
        }

        [Fact]
        public void Match_ResultArrayValues_OfATypeWithNoUnit()
        {
            var app = new ATVApp(_Service, "Shell") { NumberOfStreams = 1 };
            app.AddArray("NumberOfCurves", "", "", 1);
            // DutyOut is built directly and not added to the app, and its cells are matched with
            // the third argument true.
            var duty = new ATVArray(_Service, "DutyOut", "", "", "12.5", "40") { SizePerSet = 2 };
            var vm = new SearchVariableViewModel(app, null);
            var isMatch = typeof(SearchVariableViewModel).GetMethod("IsMatch", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)isMatch.Invoke(vm, new object[] { "40", duty, true }));
        }
    }
}
