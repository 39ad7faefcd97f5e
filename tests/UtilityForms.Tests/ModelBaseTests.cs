// Tests of Base.ModelBase: the databank folder DAT is looked for upward from the host's program path.
using System;
using System.IO;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.Base;
using Xunit;

namespace UtilityForms.Tests
{
    public class ModelBaseTests
    {
        // GetDBPath is protected; the models that call it (LowFinTubes, SearchChemDBModelBase) go on to open the databank.
        private class Model : ModelBase
        {
            public string DBPath(string dbName) => GetDBPath(dbName);
        }

        [Fact]
        public void GetDBPath_TakesNearestDatAboveServicePath_AndThrowsWithoutOne()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string program = Directory.CreateDirectory(Path.Combine(root, "Program", "Bin")).FullName;
            Directory.CreateDirectory(Path.Combine(root, "DAT"));
            string nearest = Directory.CreateDirectory(Path.Combine(root, "Program", "Dat")).FullName;
            var model = new Model { Service = new ATVService(program) };
            Assert.Equal(nearest + "\\MDF\\PlateUserDB.MDF", model.DBPath("PlateUserDB.MDF"));

            model.Service = new ATVService(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
            Assert.Throws<ApplicationException>(() => model.DBPath("PlateUserDB.MDF"));
        }
    }
}
