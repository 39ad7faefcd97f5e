// Tests of the run status window's view model: the "close the status window" choice is kept in the program settings.
using System;
using System.IO;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.RunStatus;
using Xunit;

namespace UtilityForms.Tests
{
    public class RunStatusTests
    {
        [Fact]
        public void CloseCommand_SavesCloseStatusForm_AndANewWindowReadsItBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            ConfigHelper.SettingsFolder = folder;
            var service = new ATVService(folder);
            service.Labels["ProgramStatus"] = "Program Status";

            var first = new RunStatusViewModel(service, "Tasc", null);
            Assert.False(first.CloseStatusForm);
            Assert.Equal("Program Status", first.WinTitle);
            first.CloseStatusForm = true;
            first.CloseCommand.Execute(null);

            ConfigHelper.SettingsFolder = folder;   // the next use loads the settings file afresh
            Assert.True(new RunStatusViewModel(service, "Tasc", null).CloseStatusForm);
        }
    }
}
