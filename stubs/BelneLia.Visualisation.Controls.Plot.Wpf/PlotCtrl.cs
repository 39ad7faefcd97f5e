// Stands in for the host's PlotCtrl: the plot control; it keeps the frames, series and points it is given and draws nothing.
using System.Windows.Controls;

namespace BelneLia.Visualisation.Controls.Plot
{
    public class PlotCtrl : UserControl
    {
        public IPlot Plot { get; } = new Plot();

        public void Refresh()
        {
            InvalidateVisual();
        }
    }
}
