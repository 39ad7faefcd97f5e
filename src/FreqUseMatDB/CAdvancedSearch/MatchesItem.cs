/*
 * Holds one advanced-search hit as text, with one settable property for each column. Nothing here
 * parses or checks the values, so numeric columns such as MinTensile, MinYield, PageNo and LineNo
 * stay strings and may be empty or null. No member depends on another, and callers fill whichever
 * properties a row supplies.
 */
namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch
{
    /// <summary>
    /// One hit of the advanced search, one row of the ASME table as text.
    /// </summary>
    public class MatchesItem
    {
        public string Table { get; set; }
        public string Composition { get; set; }
        public string ProductForm { get; set; }
        public string SpecNo { get; set; }
        public string TypeGrade { get; set; }
        public string AlloyDesig { get; set; }
        public string Class { get; set; }
        public string Size { get; set; }
        public string PNo { get; set; }
        public string GroupNo { get; set; }
        public string MinTensile { get; set; }
        public string MinYield { get; set; }
        public string MeanStress { get; set; }
        public string ExternalPressureChart { get; set; }
        public string Notes { get; set; }
        public string PageNo { get; set; }
        public string LineNo { get; set; }
        public string Addenda { get; set; }
        public string BJACNo { get; set; }
        public string BJACMatClass { get; set; }
        public string BJACMatType { get; set; }
        public string BJACMatName { get; set; }
    }
}
