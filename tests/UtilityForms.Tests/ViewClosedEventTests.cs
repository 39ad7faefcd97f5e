// Tests of the units dialog's close path: Cancel publishes ViewClosedEvent through the host's event aggregator.
using System;
using System.IO;
using ATVInterfaces;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms.UnitsMaintenance;
using BelneLia.EDR.Infrastructure.Events;
using Microsoft.Practices.Composite.Events;
using Unity;
using Xunit;

namespace UtilityForms.Tests
{
    [Collection("ConfigHelper")]
    public class ViewClosedEventTests
    {
        [Fact]
        public void Cancel_PublishesViewClosedToTheSubscribedWindow()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            TestHost.CreateDatabank(Path.Combine(folder, "DAT", "MDF", "UOM.MDF"));
            ConfigHelper.SettingsFolder = folder;
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            int closed = 0;
            container.Resolve<IEventAggregator>().GetEvent<ViewClosedEvent>().Subscribe(e => closed++);

            var viewModel = new frmCustUOMViewModel(new ATVService(folder) { DefaultUnits = 1 }, container);
            viewModel.btnCancel_Click();
            Assert.Equal(1, closed);
        }
    }
}
