using System;
using System.Linq;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance;
using Xunit;

namespace UtilityForms.Tests
{
    /// <summary>
    /// The curve fit of the chemical databank maintenance, built as its Curve fitting command builds it, over the
    /// UTILITIES app; Run goes to the native CurveFit (stubs/LoadApp).
    /// </summary>
    public class CurveFittingTests
    {
        // The dialog's view model over UTILITIES with the T/property pairs typed in the grid (a blank cell leaves a row out).
        private static (CurveFittingViewModel Vm, ATVApp App) Fit(params (string T, string Y)[] rows)
        {
            var service = new ATVService(AppContext.BaseDirectory);
            var app = new ATVApp(service, "UTILITIES");
            service.Apps["UTILITIES"] = app;
            foreach (var name in new[] { "xDat", "yDat", "CalcDat" })
                app.AddArray(name, "", "", "9");
            app.AddScalar("xBuf");
            app.AddScalar("yBuf");
            var vm = new CurveFittingViewModel(service, "Density", "K", "kg/m3");
            for (int i = 0; i < rows.Length; i++)
            {
                app.Arrays["xDat"].SetField(rows[i].T, i + 1);
                app.Arrays["yDat"].SetField(rows[i].Y, i + 1);
            }
            return (vm, app);
        }

        private static float Y(float t) => 2 - 3 * t + 0.5f * t * t * t + 0.25f * t * t * t * t;

        [Fact]
        public void RunFitsTheQuarticOfThePointsAndShowsIt()
        {
            // Y = 2 - 3T + 0.5T^3 + 0.25T^4 at T = 0 .. 6, typed out of order, one row without a value.
            var ts = new[] { 3f, 0f, 6f, 1f, 5f, 2f, 4f };
            var (vm, app) = Fit(ts.Select(t => (t.ToString(), Y(t).ToString())).Concat(new[] { ("8", "") }).ToArray());
            string[,] chart = null;
            vm.UpdatePlot += (dat, n) => chart = dat;

            vm.RunCommand.Execute(null);

            Assert.Equal(1, vm.GStatus);
            Assert.Equal("Y = 2 - 3*T + 0.5*T^3 + 0.25*T^4", vm.LBLEquation);
            float[] temp = new float[2], coef = new float[5];
            vm.GetResult(ref temp, ref coef);
            Assert.Equal(new[] { 0f, 6f }, temp);
            Assert.Equal(new[] { 2f, -3f, 0f, 0.5f, 0.25f }, coef);
            for (int i = 0; i < ts.Length; i++)
                Assert.Equal(Y(ts[i]), Convert.ToSingle(app.Arrays["CalcDat"].get_szValues(i + 1)), 4);
            Assert.Equal("", app.Arrays["CalcDat"].get_szValues(ts.Length + 1));
            Assert.Equal(25, chart.GetLength(0));
            Assert.Equal(Y(6f), float.Parse(chart[24, 1]), 4);
        }

        [Fact]
        public void RunNeedsThreePoints()
        {
            var (vm, app) = Fit(("1", "5"), ("2", "7"), ("3", ""));
            vm.UpdatePlot += (dat, n) => throw new InvalidOperationException("no plot without a fit");

            vm.RunCommand.Execute(null);

            Assert.Equal(0, vm.GStatus);
            Assert.Equal("", vm.LBLEquation);
            Assert.False(vm.OKCommand.CanExecute(null));
            Assert.Equal(0, app.Arrays["CalcDat"].GetNonEmptySize());
        }
    }
}
