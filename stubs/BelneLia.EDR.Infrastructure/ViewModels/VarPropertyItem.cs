// Stands in for the host's VarPropertyItem: one row of a form's variable list (FormViewModelBase.GetPropertyList).
namespace BelneLia.EDR.Infrastructure.BasicDataTypes
{
    public class VarPropertyItem
    {
        public string Name { get; set; }

        public string DataType { get; set; }

        /// <summary>
        /// The variable's unit.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// The kind of control that shows the variable (its view model's type name).
        /// </summary>
        public string Type { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// What a drag of the row carries: the variable name.
        /// </summary>
        public string Key { get; set; }
    }
}
