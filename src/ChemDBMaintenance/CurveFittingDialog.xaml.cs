/*
 * Hosts the curve fitting view model in a window and draws its chart. The constructor binds the
 * view model, prepares a hidden plot with one graph frame, and subscribes to UpdatePlot. Each time
 * the view model raises that event, the handler rebuilds a single data series from the string
 * table and only then makes the plot visible. OK and Cancel close the window with the matching
 * DialogResult.
 */
using BelneLia.Visualisation.Controls.Plot;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    /// <summary>
    /// Interaction logic for CurveFittingDialog.xaml
    /// </summary>
    public partial class CurveFittingDialog : Window
    {
        private Graph graphNew;

        private IPlot plot;

        private PlotCtrl plotObj;

        public CurveFittingDialog(CurveFittingViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            InitializePlotControl();
            vm.UpdatePlot += _vm_UpdatePlot;
        }

        /// <summary>
        /// The plot stays hidden until the first UpdatePlot, so no empty axes show before a fit has
        /// run.
        /// </summary>
        private void InitializePlotControl()
        {
            myPlot.Visibility = Visibility.Hidden;

            plotObj = myPlot;
            plot = myPlot.Plot;
            plot.BackgroundColour = Brushes.White;
            plot.ClearFrames();
            graphNew = new Graph();
            var frame = plot.CreateFrame(new Rect(0, 0, 1, 1), graphNew.GraphLayout);
            frame.GraphLayout.LegendPosition = GraphElementPosition.LeftInside;
            frame.GraphLayout.ScrollBarVisibility = ScrollBarVisibility.Disabled;
            graphNew.DataSeriesCollection.Clear();
            graphNew.Axes.GetAxis(PlotAxisID.XBottom).SetVisualElementColour(PlotAxisVisualElements.Grid, Colors.LightGray);
            graphNew.Axes.GetAxis(PlotAxisID.YLeft).SetVisualElementColour(PlotAxisVisualElements.Grid, Colors.LightGray);
        }

        /// <summary>
        /// Columns 0 and 1 of mChartDat hold the sampled fitted curve and columns 2 and 3 the
        /// measured points, all as strings. Only the first nMax rows are read, and a row with a
        /// null in either column of a pair is skipped. Both sets go into the same freshly cleared
        /// series, added with different AddPoint flags.
        /// </summary>
        private void _vm_UpdatePlot(string[,] mChartDat, int nMax)
        {
            graphNew.DataSeriesCollection.Clear();
            IDataSeries series = graphNew.NewDataSeries();
            series.SymbolStyle = SymbolStyle.Diamond;
            series.LineColour = Colors.Red;
            series.SymbolColour = Colors.Blue;
            var dataSeriesSource = (IPlotDataStore)series.DataSource;
            dataSeriesSource.DataSourceType = PlotDataSourceType.Internal;
            for (int i = 0; i < nMax; i++)
            {
                if (mChartDat[i, 0] != null && mChartDat[i, 1] != null)
                {
                    double tx = double.Parse(mChartDat[i, 0]);
                    double ty = double.Parse(mChartDat[i, 1]);
                    dataSeriesSource.AddPoint(tx, ty, null, null, false, null, true);
                }
            }

            for (int i = 0; i < nMax; i++)
            {
                if (mChartDat[i, 2] != null && mChartDat[i, 3] != null)
                {
                    double tx = double.Parse(mChartDat[i, 2]);
                    double ty = double.Parse(mChartDat[i, 3]);
                    dataSeriesSource.AddPoint(tx, ty, null, null, true, null, false);
                }
            }

            myPlot.Refresh();
            myPlot.Visibility = Visibility.Visible;
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btRun_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Grid setup waits for ContentRendered, when the window's content has first been drawn.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            gridProp.InitializeGridCtrl();
        }
    }
}
