// Stands in for the host's ExcelSheet: a spreadsheet tab of a form; its cells are the controls of its content panel, a cell's comment is its tool tip.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using BelneLia.EDR.Infrastructure;

namespace BelneLia.EDR.Components.ExcelSheet
{
    public class ExcelSheet : Tab
    {
        private readonly List<Control> _highLighted = new List<Control>();

        public List<string> GetComments()
        {
            return Cells().Select(cell => cell.ToolTip as string).Where(comment => comment != null).ToList();
        }

        /// <summary>
        /// Marks the cells whose comment names the variable.
        /// </summary>
        public void HighLightCells(string variable)
        {
            foreach (var cell in Cells().Where(c => (c.ToolTip as string)?.Contains(variable) == true))
            {
                cell.Background = Brushes.Yellow;
                _highLighted.Add(cell);
            }
        }

        public void ClearHighLightCells()
        {
            _highLighted.ForEach(cell => cell.ClearValue(BackgroundProperty));
            _highLighted.Clear();
        }

        private IEnumerable<Control> Cells()
        {
            var panel = Content as Panel;
            return panel == null ? Enumerable.Empty<Control>() : panel.Children.OfType<Control>();
        }
    }
}
