/*
 * Loads a table of tubes joined with their tube types, plus a vendor list, and lets callers filter
 * the table by vendor and convert its dimension columns between SI and US units in place. The
 * constructor runs the vendor query, then the tube query, then row numbering, so each row gets a
 * tubeID from 1 upward in query order. The table starts in unit 1 (SI), and ConvertUnit tracks the
 * current unit so values are always converted from the unit they hold now. The conversions use
 * objects obtained from Service.GetUom on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneLia.EDR.Components.UtilityForms.Base;
using DatabaseManager;
using System.Data;
using ATVInterfacesVB;

namespace BelneLia.EDR.Components.UtilityForms.SearchLowFinTubes
{
    public class LowFinTubes : ModelBase
    {
        #region "Variable declarations"
        internal const string dbName = "LowFinTubes.mdb";

        /// <summary>
        /// First entry of the vendor list; GetTubes treats this value as no filter at all.
        /// </summary>
        internal const string StrAllVendor = "All";
        internal const string StrSIUnit = "SI";
        internal const string StrUSUnit = "US";
        /// <summary>
        /// Unit id of the values as they are read from the database; 1 is SI in GetAllUnits.
        /// </summary>
        internal const int UnitInDB = 1;
        private List<string> _allVendors;
        private Dictionary<int, string> _allUnits;
        /// <summary>
        /// Indexed by unit id plus an offset per quantity: short length uses the id (1 mm, 2 in),
        /// inverse length uses id+2 (3 #/m, 4 #/in), and area per length uses id+4 (5 m2/m, 6
        /// ft2/ft); slot 0 is not reached for ids 1 and 2.
        /// </summary>
        readonly internal string[] UnitStrings = { "blank", "mm", "in", "#/m", "#/in", "m2/m", "ft2/ft" };

        private int _currentUnit = UnitInDB;
        private string dbPathAndName;
        #endregion

        #region "Constructor"
        public LowFinTubes(IATVService service)
        {
            Service = service;
            dbPathAndName = GetDBPath(dbName);
            
            SetAllVendors();
            SetAllTubes();
            // GetIndex must follow SetAllTubes because it numbers the rows of AllTubes.
            GetIndex();
                   
        }
        #endregion

        #region "Method Declaration"
        /// <summary>
        /// Builds the id-to-name map on the first call and returns the same dictionary afterwards:
        /// 1 is SI, 2 is US.
        /// </summary>
        internal Dictionary<int, string> GetAllUnits()
        {
            if (_allUnits == null)
            {
                _allUnits = new Dictionary<int, string>();
                _allUnits.Add(1, StrSIUnit);
                _allUnits.Add(2, StrUSUnit);
            }
            return _allUnits;
        }

        internal List<string> GetAllVendors()
        {        
            return _allVendors;
        }

        /// <summary>
        /// Filters through DefaultView, so AllTubes keeps every row and only what is bound to the
        /// default view changes.
        /// </summary>
        internal void GetTubes(string vendor)
        {
            if (vendor == StrAllVendor)
            {
                AllTubes.DefaultView.RowFilter = "";
            }
            else
            {
                // Single quotes are doubled for the filter expression, so a vendor A'B gives
                // Vendor = 'A''B'; null is treated as an empty name.
                AllTubes.DefaultView.RowFilter = "Vendor = '" + (vendor ?? string.Empty).Replace("'", "''") + "'";
            }
        }

        #endregion


        #region "Table Data"
        internal DataTable AllTubes 
        { 
            get; 
            private set; 
        }
        #endregion

        #region "Value Setting"
        internal Int32 CurrentUnit
        {
            get 
            {
                return _currentUnit;
            }
            private set 
            { 
                _currentUnit = value; 
            }
        }
        #endregion

        #region "Private Methods"

        /// <summary>
        /// Builds the vendor list as "All" followed by each value of the query's first column, in
        /// query order and without repeats.
        /// </summary>
        private void SetAllVendors()
        {
            DataTable vendors = DatabaseHelper2.Instance.GetDataTable("SELECT Distinct TubeTypes.Vendor FROM TubeTypes;", "Vendors", "");
            _allVendors = new List<string>();
            _allVendors.Add(StrAllVendor);
            string vendor = string.Empty;
            foreach (DataRow item in vendors.Rows)
            {
                if (item.ItemArray.Length > 0)
                {
                    vendor = Convert.ToString(item.ItemArray[0]);
                    if (!_allVendors.Contains(vendor))
                    {
                        _allVendors.Add(vendor);
                    }
                }
            }

        }

        private void SetAllTubes()
        {
            // Rows come sorted by tubeOD, then TubeTypes.fpm, then wall thickness, and that order
            // fixes the tubeID numbers.
            string SqlExpression = "SELECT Tubes.*, TubeTypes.* FROM TubeTypes INNER JOIN Tubes ON TubeTypes.type=Tubes.tubeType ORDER BY tubes.tubeOD, TubeTypes.fpm, tubes.TubeWallThickness";
            AllTubes = DatabaseHelper2.Instance.GetDataTable(SqlExpression, "AllTubes", "");
        }

        /// <summary>
        /// Adds a tubeID column if the query did not return one (a column added by name alone holds
        /// strings), then writes 1, 2, 3 and so on by row position.
        /// </summary>
        private void GetIndex()
        {
            if (!AllTubes.Columns.Contains("tubeID"))
            {
                AllTubes.Columns.Add("tubeID");
            }

            int ind = AllTubes.Columns["tubeID"].Ordinal;
            for (int i = 0; i < AllTubes.Rows.Count; i++)
            {
                AllTubes.Rows[i][ind] = i + 1;
            }
        }

        /// <summary>
        /// Converts every non-empty cell of the known dimension columns from the current unit to
        /// selectedUnit, then records selectedUnit as current. A call with the unit already
        /// current, or with no Service, changes nothing, so values are not converted twice.
        /// Example: from unit 1 to unit 2, tubeOD goes from mm to in and fpm from #/m to #/in.
        /// </summary>
        internal void ConvertUnit(Int32 selectedUnit)
        {
            if (_currentUnit == selectedUnit)
            {
                return;
            }
            if (Service == null)
            {
                return;
            }

            int index = -1;
            string colName = string.Empty;
            foreach(DataColumn column in AllTubes.Columns)
            {                
                index = column.Ordinal;
                colName = column.ColumnName;
                for (int i = 0; i < AllTubes.Rows.Count;  i++)
                {
                    // Empty cells, including database nulls whose text is empty, are skipped;
                    // cells in the listed columns are cast to double.
                    if (AllTubes.Rows[i][index] .ToString() == String.Empty)
                    {
                        continue;
                    }                  

                    // The column name picks the quantity: fpm uses inverse length, the listed
                    // dimensions use short length, the two areas use area per length, and any
                    // other column is left as it is.
                    switch (colName)
                    {
                        case "fpm":
                            AllTubes.Rows[i][index] = ConvertinvLength((double)AllTubes.Rows[i][index], _currentUnit, selectedUnit);
                            break;                        

                        case "finPitch":
                        case "finHeight":
                        case "finThickness":
                        case "tubeOD":
                        case "tubeWallThickness":
                        case "tubeRootDiameter":
                        case "tubeThicknessUnderFins":
                        case "FinSectionID":
                           AllTubes.Rows[i][index] = ConvertLengthShort((double)AllTubes.Rows[i][index], _currentUnit, selectedUnit);
                            break;
                       
                        case "AreaAo":
                        case "AreaAi":
                            AllTubes.Rows[i][index] = ConvertAreaperUnit((double)AllTubes.Rows[i][index], _currentUnit, selectedUnit);
                            break;

                        default:
                            break;
                    }
                }
           }
           // Set only after every column is done, so the next call converts from this unit.
           _currentUnit = selectedUnit;
        }

        #region Convert Unit Methods
        IATVUOMCls _uomLengthShort;
        /// <summary>
        /// Fetched from Service on first use and reused afterwards; the inverse-length and area
        /// properties below work the same way.
        /// </summary>
        private IATVUOMCls UomLengthShort
        {
            get
            {
                if (_uomLengthShort == null)
                {
                    _uomLengthShort = Service.GetUom("LengthShort");
                }
                return _uomLengthShort;
            }
        }

        IATVUOMCls _uominvLength;
        private IATVUOMCls UominvLength
        {
            get
            {
                if (_uominvLength == null)
                {
                    _uominvLength = Service.GetUom("invLength");
                }
                return _uominvLength;
            }
        }

        IATVUOMCls _uomAreaperUnit;
        private IATVUOMCls UomAreaperUnit
        {
            get
            {
                if (_uomAreaperUnit == null)
                {
                    _uomAreaperUnit = Service.GetUom("AreaperUnit");
                }
                return _uomAreaperUnit;
            }
        }

        /// <summary>
        /// Maps both unit ids to names through UnitStrings, looks each name up as an index in the
        /// conversion object, and converts between those indexes; ids 1 and 2 give mm and in.
        /// </summary>
        private Double ConvertLengthShort(Double value, Int32 currentUnit, Int32 selectedUnit)
        {
            return UomLengthShort.ConvertUnit(value, UomLengthShort.GetUOMIndex(UnitStrings[currentUnit]), UomLengthShort.GetUOMIndex(UnitStrings[selectedUnit]));
        }

        private Double ConvertinvLength(Double value, Int32 currentUnit, Int32 selectedUnit)
        {
            // Offset 2 selects the inverse-length names: id 1 gives #/m, id 2 gives #/in.
            return UominvLength.ConvertUnit(value, UominvLength.GetUOMIndex(UnitStrings[currentUnit + 2]), UominvLength.GetUOMIndex(UnitStrings[selectedUnit + 2]));
        }

        private Double ConvertAreaperUnit(Double value, Int32 currentUnit, Int32 selectedUnit)
        {
            // Offset 4 selects the area names: id 1 gives m2/m, id 2 gives ft2/ft.
            return UomAreaperUnit.ConvertUnit(value, UomAreaperUnit.GetUOMIndex(UnitStrings[currentUnit + 4]), UomAreaperUnit.GetUOMIndex(UnitStrings[selectedUnit + 4]));
        }

        #endregion  
     
        #endregion
    }
}
