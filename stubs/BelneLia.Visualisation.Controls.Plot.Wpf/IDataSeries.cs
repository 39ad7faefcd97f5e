// Stands in for the host's IDataSeries and IPlotDataStore: a series' style and the points it holds.
using System.Collections.Generic;
using System.Windows.Media;

namespace BelneLia.Visualisation.Controls.Plot
{
    public interface IDataSeries
    {
        SymbolStyle SymbolStyle { get; set; }

        Color LineColour { get; set; }

        Color SymbolColour { get; set; }

        object DataSource { get; }
    }

    public interface IPlotDataStore
    {
        PlotDataSourceType DataSourceType { get; set; }

        void AddPoint(double x, double y, string xLabel, string yLabel, bool showSymbol, object tag, bool joinToPrevious);
    }

    public class DataSeries : IDataSeries
    {
        public SymbolStyle SymbolStyle { get; set; }

        public Color LineColour { get; set; }

        public Color SymbolColour { get; set; }

        public object DataSource { get; } = new PlotDataStore();
    }

    public class PlotDataStore : IPlotDataStore
    {
        private readonly List<PlotPoint> _points = new List<PlotPoint>();

        public PlotDataSourceType DataSourceType { get; set; }

        public void AddPoint(double x, double y, string xLabel, string yLabel, bool showSymbol, object tag, bool joinToPrevious)
        {
            _points.Add(new PlotPoint { X = x, Y = y, XLabel = xLabel, YLabel = yLabel, ShowSymbol = showSymbol, Tag = tag, JoinToPrevious = joinToPrevious });
        }

        private struct PlotPoint
        {
            public double X, Y;
            public string XLabel, YLabel;
            public bool ShowSymbol, JoinToPrevious;
            public object Tag;
        }
    }
}
