/*
 * Copies one row of a low fin tube data table into typed properties. The constructor walks every
 * column of the row's table, skips cells whose text is empty, and switches on the exact column
 * name to fill the matching property. Columns with other names are ignored, and properties with no
 * usable cell keep their defaults of 0 or null.
 */
using System.Data;

namespace BelneLia.EDR.Components.UtilityForms.SearchLowFinTubes
{
    /// <summary>
    /// Data structure to hold search result values
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class SearchLowFinTubesResult
    {
        /// <summary>
        /// Takes the row as it stands, so values are copied in whatever units its table holds at
        /// the time of the call.
        /// </summary>
        public SearchLowFinTubesResult(DataRow inRow)
        {
            string columnName = string.Empty;
            // Each value is looked up by column ordinal in ItemArray, so the order of the columns
            // does not matter, only their names.
            foreach (DataColumn col in inRow.Table.Columns)
            {
                // A DBNull cell converts to an empty string, so database nulls are skipped here
                // and never reach the casts below.
                if (inRow.ItemArray[col.Ordinal].ToString() != string.Empty)
                {
                    columnName = col.ColumnName;

                    //Check for null values in the columns in the data base
                    switch (columnName)
                    {
                        case "type":
                            this.TubeType = (int)inRow.ItemArray[col.Ordinal];
                            break;
                        case "units":
                            this.Unit = (int)inRow.ItemArray[col.Ordinal];
                            break;
                        case "Vendor":
                            this.Vendor = inRow.ItemArray[col.Ordinal].ToString();
                            break;
                        case "Materials":
                            this.TubeMaterials = inRow.ItemArray[col.Ordinal].ToString();
                            break;
                        case "fpm":
                            this.FinsPerInch = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "finPitch":
                            this.FinPitch = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "finHeight":
                            this.FinHeight = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "finThickness":
                            this.FinThickness = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "tubeOD":
                            this.OD = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "tubeWallThickness":
                            this.WallThickness = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "tubeRootDiameter":
                            this.RootDiameter = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "tubeThicknessUnderFins":
                            this.ThicknessUnderFins = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "FinSectionID":
                            this.FinSectionID = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "AreaAo":
                            this.AreaAo = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "AreaAi":
                            this.AreaAi = (double)inRow.ItemArray[col.Ordinal];
                            break;
                        case "CatalogueNo":
                            this.CatalogueNo = inRow.ItemArray[col.Ordinal].ToString();
                            break;
                        case "AoAi":
                            this.AoAi = (double)inRow.ItemArray[col.Ordinal];
                            break;
                    }//switch (columnName)
                }
            }
        }

        /// <summary>
        /// Filled from the "type" column.
        /// </summary>
        public int TubeType { get; set; }

        /// <summary>
        /// Filled from the "fpm" column, not from a column with its own name.
        /// </summary>
        public double FinsPerInch { get; set; }

        public double FinPitch { get; set; }

        public double FinHeight { get; set; }

        public double FinThickness { get; set; }

        /// <summary>
        /// Filled from the "units" column as an int.
        /// </summary>
        public int Unit { get; set; }

        public string TubeMaterials { get; set; }

        public string Vendor { get; set; }

        public double OD { get; set; }

        public double WallThickness { get; set; }

        public double RootDiameter { get; set; }

        public double ThicknessUnderFins { get; set; }

        /// <summary>
        /// Read directly from the AoAi column; it is not computed from AreaAo and AreaAi.
        /// </summary>
        public double AoAi { get; set; }

        public double AreaAo { get; set; }

        public double AreaAi { get; set; }

        /// <summary>
        /// Held as a double and read from the FinSectionID column.
        /// </summary>
        public double FinSectionID { get; set; }

        public string CatalogueNo { get; set; }
    }
}
