// Stands in for the host's IPlot: the plot area of a PlotCtrl and the frames laid out in it.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BelneLia.Visualisation.Controls.Plot
{
    public interface IPlot
    {
        Brush BackgroundColour { get; set; }

        void ClearFrames();

        PlotFrame CreateFrame(Rect bounds, GraphLayout layout);
    }

    public class Plot : IPlot
    {
        private readonly List<PlotFrame> _frames = new List<PlotFrame>();

        public Brush BackgroundColour { get; set; }

        public void ClearFrames()
        {
            _frames.Clear();
        }

        public PlotFrame CreateFrame(Rect bounds, GraphLayout layout)
        {
            var frame = new PlotFrame(bounds, layout);
            _frames.Add(frame);
            return frame;
        }
    }

    /// <summary>
    /// A frame places a graph's layout in the plot; bounds are in unit coordinates of the plot.
    /// </summary>
    public class PlotFrame
    {
        private readonly Rect _bounds;

        public PlotFrame(Rect bounds, GraphLayout layout)
        {
            _bounds = bounds;
            GraphLayout = layout;
        }

        public GraphLayout GraphLayout { get; }
    }
}
