// Stands in for the host's EDRInputRowDataGridViewModel: the rows and columns an InputRowDataGrid edits.
using System.Data;

namespace BelneLia.EDR.Infrastructure.CommonControls.DataGrids
{
    public class EDRInputRowDataGridViewModel
    {
        public EDRInputRowDataGridViewModel(DataTable table)
        {
            Columns = table.Columns;
            Source = table.Rows;
        }

        public DataColumnCollection Columns { get; }

        public DataRowCollection Source { get; }

        public object GetCellValue(object row, int column)
        {
            return ((DataRow)row)[column];
        }
    }
}
