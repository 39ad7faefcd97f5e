// Stands in for the host's EDRDataGrid: the grid that shows the host arrays of the EDRGridViewModel in its DataContext.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.CommonControls
{
    public class EDRDataGrid : DataGrid
    {
        /// <summary>
        /// The host builds the cells from the view model here; the stand-in draws no cells, so
        /// there is nothing to build.
        /// </summary>
        public void InitializeGridCtrl()
        {
        }
    }
}
