// Stands in for the host's Graph: a graph's layout, axes and data series.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelneLia.Visualisation.Controls.Plot
{
    public class Graph
    {
        public GraphLayout GraphLayout { get; } = new GraphLayout();

        public List<IDataSeries> DataSeriesCollection { get; } = new List<IDataSeries>();

        public GraphAxes Axes { get; } = new GraphAxes();

        public IDataSeries NewDataSeries()
        {
            var series = new DataSeries();
            DataSeriesCollection.Add(series);
            return series;
        }
    }

    public class GraphLayout
    {
        public GraphElementPosition LegendPosition { get; set; }

        public ScrollBarVisibility ScrollBarVisibility { get; set; }
    }

    public class GraphAxes
    {
        private readonly Dictionary<PlotAxisID, GraphAxis> _axes = new Dictionary<PlotAxisID, GraphAxis>();

        public GraphAxis GetAxis(PlotAxisID id)
        {
            GraphAxis axis;
            if (!_axes.TryGetValue(id, out axis))
            {
                axis = new GraphAxis();
                _axes.Add(id, axis);
            }
            return axis;
        }
    }

    public class GraphAxis
    {
        private readonly Dictionary<PlotAxisVisualElements, Color> _colours = new Dictionary<PlotAxisVisualElements, Color>();

        public void SetVisualElementColour(PlotAxisVisualElements element, Color colour)
        {
            _colours[element] = colour;
        }
    }
}
