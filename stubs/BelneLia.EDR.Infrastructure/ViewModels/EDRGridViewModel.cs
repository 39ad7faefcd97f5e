// Stands in for the host's EDRBaseGridViewModel and EDRGridViewModel: a grid whose columns are host arrays, one row per element.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ATVInterfacesVB;
using BelneLia.EDR.Infrastructure.BasicDataTypes;

namespace BelneLia.EDR.Infrastructure.CommonViewModel
{
    public abstract class EDRBaseGridViewModel : EDRControlViewModel
    {
        private readonly Dictionary<string, IATVArray> _Vars = new Dictionary<string, IATVArray>();

        /// <summary>
        /// The bag's "Variable" is a comma-separated list of host array names; a missing array throws.
        /// </summary>
        protected EDRBaseGridViewModel(IATVApp app, EDRPropertyBag bag) : base(app, bag)
        {
            foreach (var name in VariableName.Split(',').Select(n => n.Trim()))
            {
                _Vars.Add(name, app.Arrays[name] ?? throw new ArgumentException("The application has no array " + name));
            }
        }

        /// <summary>
        /// The arrays under the names the bag gave them.
        /// </summary>
        protected IDictionary<string, IATVArray> Vars
        {
            get { return _Vars; }
        }

        public IEnumerable<IATVArray> GetVars()
        {
            return _Vars.Values;
        }

        internal override IEnumerable<VarPropertyItem> GetPropertyItems()
        {
            return GetVars().Select(array => CreatePropertyItem(array.VName, array.VType, array.Uom, string.Join(", ", Enumerable.Range(1, array.GetSize()).Select(i => array.get_szValues(i)))));
        }
    }

    public class EDRGridViewModel : EDRBaseGridViewModel
    {
        private bool _Filling;

        public EDRGridViewModel(IATVApp app, EDRPropertyBag bag) : base(app, bag)
        {
            Data = new DataTable();
            foreach (var name in Vars.Keys)
            {
                Data.Columns.Add(name, typeof(string));
            }
            Data.ColumnChanged += Data_ColumnChanged;
            SetData();
        }

        /// <summary>
        /// Raised with the array's name (as the bag gave it) after a cell edit was written into it.
        /// </summary>
        public event Action<string> DataChanged;

        /// <summary>
        /// The cells the grid shows: row i holds element i + 1 of each array.
        /// </summary>
        public DataTable Data { get; }

        /// <summary>
        /// Reads the arrays into the cells again.
        /// </summary>
        public void SetData()
        {
            _Filling = true;
            Data.Rows.Clear();
            var vars = GetVars().ToList();
            int rows = vars.Max(array => array.GetSize());
            for (int i = 1; i <= rows; i++)
            {
                Data.Rows.Add(vars.Select(array => (object)(i <= array.GetSize() ? array.get_szValues(i) : string.Empty)).ToArray());
            }
            _Filling = false;
        }

        private void Data_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (_Filling)
            {
                return;
            }
            // A row the grid is still adding is not in Rows yet; it becomes the next element.
            int index = Data.Rows.IndexOf(e.Row);
            if (index < 0)
            {
                index = Data.Rows.Count;
            }
            Vars[e.Column.ColumnName].SetField(Convert.ToString(e.ProposedValue), index + 1);
            DataChanged?.Invoke(e.Column.ColumnName);
        }
    }
}
