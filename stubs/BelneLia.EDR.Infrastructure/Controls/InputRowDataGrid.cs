// Stands in for the host's InputRowDataGrid: the data grid with an input row.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.CommonControls.DataGrids
{
    public class InputRowDataGrid : DataGrid
    {
    }
}
