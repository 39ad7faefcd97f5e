// Stands in for the host plot library's enums, with the members the callers name.
namespace BelneLia.Visualisation.Controls.Plot
{
    public enum PlotAxisID
    {
        XBottom,
        YLeft
    }

    public enum PlotAxisVisualElements
    {
        Grid
    }

    public enum GraphElementPosition
    {
        LeftInside
    }

    public enum PlotDataSourceType
    {
        Internal
    }

    public enum SymbolStyle
    {
        Diamond
    }
}
