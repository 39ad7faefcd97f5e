/*
 * Builds the data behind an advanced material search. Two parallel tables map criterion positions
 * 0 to 12 to display captions and to database column names. Two query methods run SQL through
 * DatabaseHelper2 and turn the first result table into either a list of first-column values or a
 * collection of MatchesItem rows. Almost every cell read passes through MyTrimNull, which turns an
 * empty value, whitespace or the exact text "0" into a caller-chosen default. The model keeps no
 * state beyond the strings given to its constructor, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using System.Collections.ObjectModel;
using DatabaseManager;
using System.Data;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch
{
    /// <summary>
    /// Interaction logic for CAdvancedSearch.xaml
    /// </summary>
    public partial class CAdvancedSearch
    {
        /// <summary>
        /// InitializeComponent loads the control's XAML markup and must run before any named
        /// element of the view is used.
        /// </summary>
        public CAdvancedSearch()
        {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Holds the settings for one advanced search and converts query results into plain
    /// dictionaries or bindable MatchesItem collections.
    /// </summary>
    public class CAdvancedSearchModel
    {
        #region Define Varibales
        /// <summary>
        /// Placeholder that GetSearchForData shows in place of a value that is empty, whitespace
        /// only or exactly "0".
        /// </summary>
        private readonly string None = "(none)";
        public string CaptionItem = string.Empty;
        public string CaptionSearch = string.Empty;
        public string DatabaseName = string.Empty;
        public string DatabasePath = string.Empty;
        public string Division = string.Empty;
        #endregion Define Varibales  
        #region Define Varibales CaptionVariable
            
            /// <summary>
            /// Display captions for the criteria list. GetComboBoxData gives each one the same key
            /// that FieldNamesForSQL gives its database column.
            /// </summary>
            private readonly string CS_NormalComposition = "Normal Composition";
            private readonly string CS_Product_Form = "Product Form";
            private readonly string CS_Spec_No = "Spec No";
            private readonly string CS_Type_Grade = "Type/Grade";
            private readonly string CS_Alloy_Desig_UNS_No = "Alloy Desig/UNS No";
            private readonly string CS_Class_Cond_Temper = "Class/Cond/Temper";
            private readonly string CS_Size_Thickness = "Size/Thickness";
            private readonly string CS_P_No = "P-No";
            private readonly string CS_Group_No = "Group No";
            private readonly string CS_Ext_Pres_Chart = "Ext. Pres. Chart";
            private readonly string CS_Stress_Table = "Stress Table";
            private readonly string CS_Page_Number = "Page Number";
            private readonly string CS_Line_Number = "Line Number";
            /// <summary>
            /// Column names read from query results. Every row GetMatchedData reads must contain
            /// each of them, because DataRow's string indexer throws for an unknown column.
            /// </summary>
            private readonly string CS_Composition = "Composition";//Composition
            private readonly string CS_ProductForm = "ProductForm";//ProductForm
            private readonly string CS_SpecNo = "SpecNo";//SpecNo
            private readonly string CS_Grade = "Grade";//Grade
            private readonly string CS_UNSNo = "UNSNo";//UNSNo
            private readonly string CS_Class = "Class";//Class
            private readonly string CS_Size = "Size";//Size
            private readonly string CS_PNo = "PNo";//PNo
            private readonly string CS_GroupNo = "GroupNo";//GroupNo
            private readonly string CS_ExtPresCharNo = "ExtPresCharNo";//ExtPresCharNo
            private readonly string CS_Table = "Table";//Table
            private readonly string CS_PageNo = "PageNo";//PageNo
            private readonly string CS_LineNo = "LineNo";//LineNo
            private readonly string CS_BJACMatName = "BJACMatName";
            private readonly string CS_BJACMatType = "BJACMatType";
            private readonly string CS_BJACMatClass = "BJACMatClass";
            private readonly string CS_BJACNo = "BJACNo";
            private readonly string CS_Addenda = "Addenda";
            private readonly string CS_Notes = "Notes";//Notes
            private readonly string CS_MeanStress = "MeanStress";//MeanStress
            private readonly string CS_MinYieldStrength = "MinYieldStrength";//MinYieldStrength
            private readonly string CS_MinTensilStrength = "MinTensilStrength";//MinTensilStrength
            private readonly string CS_CaptionSearch = "1. Specify your searching criteria:";// 1. Specify your searching criteria:
        #endregion Define Varibales CaptionVariable
        #region Constructor and Destructor

        /// <summary>
        /// CaptionSearch is taken from the fixed CS_CaptionSearch text, not from the sCaptionSearch
        /// argument; the other four public fields copy their arguments.
        /// </summary>
        public CAdvancedSearchModel(string sDatabasePath, string sDatabaseName, string sCaptionSearch, string sCaptionItem, string sDivision)
        {
            DatabasePath = sDatabasePath;
            DatabaseName = sDatabaseName;
            CaptionSearch = CS_CaptionSearch;
            CaptionItem = sCaptionItem;
            Division = sDivision;

        }


        #endregion Constructors and Destructor

        /// <summary>
        /// Returns a new dictionary on each call. Keys 0 to 12 must stay aligned with
        /// FieldNamesForSQL, so a caption picked at key n selects the column at key n.
        /// </summary>
        internal Dictionary<int, string> GetComboBoxData()
        {
            Dictionary<int, string> dict = new Dictionary<int, string>();
            dict.Add(0, CS_NormalComposition);
            dict.Add(1, CS_Product_Form);
            dict.Add(2, CS_Spec_No);
            dict.Add(3, CS_Type_Grade);
            dict.Add(4, CS_Alloy_Desig_UNS_No);
            dict.Add(5, CS_Class_Cond_Temper);
            dict.Add(6, CS_Size_Thickness);
            dict.Add(7, CS_P_No);
            dict.Add(8, CS_Group_No);
            dict.Add(9, CS_Ext_Pres_Chart);
            dict.Add(10, CS_Stress_Table  );
            dict.Add(11, CS_Page_Number  );
            dict.Add(12, CS_Line_Number);
            return dict;

        }

        /// <summary>
        /// Column names for building search SQL, keyed like GetComboBoxData. For example, key 3
        /// pairs the caption "Type/Grade" with the column "Grade", and key 4 pairs "Alloy Desig/UNS
        /// No" with "UNSNo".
        /// </summary>
        internal Dictionary<int, string> FieldNamesForSQL()
        {
            Dictionary<int,string> dict = new Dictionary<int,string>();
            dict.Add(0, CS_Composition);
            dict.Add(1, CS_ProductForm);
            dict.Add(2, CS_SpecNo);
            dict.Add(3, CS_Grade);
            dict.Add(4, CS_UNSNo);
            dict.Add(5, CS_Class);
            dict.Add(6, CS_Size);
            dict.Add(7, CS_PNo);
            dict.Add(8, CS_GroupNo);
            dict.Add(9, CS_ExtPresCharNo);
            dict.Add(10, CS_Table);
            dict.Add(11, CS_PageNo);
            dict.Add(12, CS_LineNo);

            return dict;
        }

        #region Public Operatios
        /// <summary>
        /// Runs the query and returns the first column of every row in the first table, keyed by
        /// row position from 0. Returns null for null or empty SQL or a null DataSet. A query with
        /// no rows gives an empty dictionary.
        /// </summary>
        internal Dictionary<int, string> GetSearchForData(string sSQL)
        {
            Dictionary<int, string> dic = new Dictionary<int, string>();
            if (string.IsNullOrEmpty(sSQL))
            {
                return null;
            }

            DataSet oDS = DatabaseHelper2.Instance.GetDataSet(sSQL, "");
            if (oDS == null)
            {
                return null;
            }

            for (int i = 0; i < oDS.Tables[0].Rows.Count; i++)
            {
                // Empty or "0" cells are shown as "(none)". For example, rows " SA-516 ", "" and
                // "0" give {0:"SA-516", 1:"(none)", 2:"(none)"}.
                dic.Add(i, MyTrimNull(oDS.Tables[0].Rows[i][0].ToString(), None));
            }

            return dic;
        }
        /// <summary>
        /// Trims the text of oValue and replaces a blank result with sDefault. The "0" test runs
        /// before trimming, so only the exact text "0" is replaced. For example, "0" becomes
        /// sDefault, " 0 " becomes "0", "  " becomes sDefault and " 304 " becomes "304".
        /// </summary>
        private string MyTrimNull(object oValue, string sDefault)
        {
            string sValue = string.Empty;
            string sResult = string.Empty;
            if (string.IsNullOrEmpty(oValue.ToString()))
            {
                sResult = "";
            }
            else
            {
                sValue = oValue.ToString();
                if (sValue == "0")
                {
                    sResult = "";
                }
                else
                {
                    sResult = sValue.Trim();
                }
            }
            // This check also catches a value that was only whitespace, since trimming it leaves
            // "".
            if (sResult == "")
            {
                sResult = sDefault;
            }
            return sResult;
        }

        /// <summary>
        /// Maps each row of the first result table to a MatchesItem. Returns null when the SQL is
        /// empty or the DataSet, its tables or its row collection is missing. A result with no rows
        /// gives an empty collection. Blanks and "0" become string.Empty here, not "(none)".
        /// </summary>
        internal ObservableCollection<MatchesItem> GetMatchedData(string sSQL)
        {
            ObservableCollection<MatchesItem> matchesItems = new ObservableCollection<MatchesItem>();
            if (string.IsNullOrEmpty(sSQL))
            {
                return null;
            }
            DataSet oDS = DatabaseHelper2.Instance.GetDataSet(sSQL, "");
            if (oDS == null || oDS.Tables == null || oDS.Tables.Count == 0)
            {
                return null;
            }
            if (oDS.Tables[0].Rows == null )
            {
                return null;
            }
            else
            {
                foreach (DataRow dr in oDS.Tables[0].Rows)
                {
                    MatchesItem matchItem = new MatchesItem();
                    if (dr != null)
                    {
                        // Table is copied as it comes from the row, without trimming and without
                        // replacing "0".
                        matchItem.Table = dr[CS_Table].ToString();
                        matchItem.Composition = MyTrimNull(dr[CS_Composition].ToString(), string.Empty);
                        matchItem.ProductForm = MyTrimNull(dr[CS_ProductForm].ToString(), string.Empty);
                        matchItem.SpecNo = MyTrimNull(dr[CS_SpecNo].ToString(), string.Empty);
                        // Some columns land under other names: Grade fills TypeGrade, UNSNo fills
                        // AlloyDesig, ExtPresCharNo fills ExternalPressureChart, and the strength
                        // columns fill MinTensile and MinYield.
                        matchItem.TypeGrade = MyTrimNull(dr[CS_Grade].ToString(), string.Empty);
                        matchItem.AlloyDesig = MyTrimNull(dr[CS_UNSNo].ToString(), string.Empty);
                        matchItem.Class = MyTrimNull(dr[CS_Class].ToString(), string.Empty);
                        matchItem.Size = MyTrimNull(dr[CS_Size].ToString(), string.Empty);
                        matchItem.PNo = MyTrimNull(dr[CS_PNo].ToString(), string.Empty);
                        matchItem.GroupNo = MyTrimNull(dr[CS_GroupNo].ToString(), string.Empty);
                        matchItem.MinTensile = MyTrimNull(dr[CS_MinTensilStrength].ToString(), string.Empty);
                        matchItem.MinYield = MyTrimNull(dr[CS_MinYieldStrength].ToString(), string.Empty);
                        matchItem.MeanStress = MyTrimNull(dr[CS_MeanStress].ToString(), string.Empty);
                        matchItem.ExternalPressureChart = MyTrimNull(dr[CS_ExtPresCharNo].ToString(), string.Empty);
                        matchItem.Notes = MyTrimNull(dr[CS_Notes].ToString(), string.Empty);
                        matchItem.PageNo = MyTrimNull(dr[CS_PageNo].ToString(), string.Empty);
                        matchItem.LineNo = MyTrimNull(dr[CS_LineNo].ToString(), string.Empty);
                        matchItem.Addenda = MyTrimNull(dr[CS_Addenda].ToString(), string.Empty);
                        matchItem.BJACNo = MyTrimNull(dr[CS_BJACNo].ToString(), string.Empty);
                        matchItem.BJACMatClass = MyTrimNull(dr[CS_BJACMatClass].ToString(), string.Empty);
                        matchItem.BJACMatType = MyTrimNull(dr[CS_BJACMatType].ToString(), string.Empty);
                        matchItem.BJACMatName = MyTrimNull(dr[CS_BJACMatName].ToString(), string.Empty);
                        matchesItems.Add(matchItem);
                    }
                }
            }
            return matchesItems;
        }
        #endregion Public Operatios



    }
}
