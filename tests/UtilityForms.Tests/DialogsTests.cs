// Tests of the dialogs the host creates: the run status and the Teams custom material (the other dialogs are WPF only).
using System;
using System.IO;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.RunStatus;
using BelneLia.EDR.Components.UtilityForms.TeamsCustMat;
using Xunit;

namespace UtilityForms.Tests
{
    // ConfigHelper is one static instance: tests that set it run in this collection, one at a time.
    [Collection("ConfigHelper")]
    public class DialogsTests
    {
        private readonly string _settings = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ATVService _service = new ATVService(Path.GetTempPath());

        public DialogsTests()
        {
            ConfigHelper.SettingsFolder = _settings;
        }

        [Fact]
        public void RunStatus_AddsMessages_StopReachesTheEngine_CloseSavesTheSetting()
        {
            _service.Labels["ProgramStatus"] = "Program Status";
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CloseStatusForm = 1;
            var app = new ATVApp(_service, "Tasc");
            var vm = new RunStatusViewModel(_service, "Tasc", null);
            Assert.Equal("Program Status", vm.WinTitle);
            Assert.True(vm.StopVisible);
            Assert.True(vm.CloseStatusForm);

            // Empty and null messages are dropped.
            vm.AddMessage("Run started");
            vm.AddMessage("");
            vm.AddMessage(null);
            vm.AddMessage("Run ended");
            Assert.Equal(new[] { "Run started", "Run ended" }, vm.Messages);

            // Stop does nothing until the host sets the application.
            vm.StopCommand.Execute(null);
            vm.Application = app;
            Assert.Null(((ATVEngine)app.Engine).StopMode);
            vm.StopCommand.Execute(null);
            Assert.Equal(1, ((ATVEngine)app.Engine).StopMode);

            // The check box's value is saved to the settings file on Close.
            vm.CloseStatusForm = false;
            vm.CloseCommand.Execute(null);
            ConfigHelper.SettingsFolder = _settings;
            Assert.Equal(0, ConfigHelper.GetConfigHeper().SettingsSection.Settings.CloseStatusForm);

            // Only Acol, Tasc and PlateFin runs can be stopped.
            Assert.False(new RunStatusViewModel(_service, "Teams", null).StopVisible);
        }

        [Fact]
        public void TeamsCustMat_ShowSpecCheckBox_SetsTheSettingWithoutSavingIt()
        {
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.ShowSpecCustMat = 1;
            var vm = new frmTeamsCustMatViewModel(new ATVApp(_service, "UTILITIES"));
            Assert.True(vm.ShowSpecCustMat);

            vm.ShowSpecCustMat = false;
            Assert.Equal(0, ConfigHelper.GetConfigHeper().SettingsSection.Settings.ShowSpecCustMat);
            Assert.False(File.Exists(Path.Combine(_settings, "ProgSettings.xml")));
        }
    }
}
