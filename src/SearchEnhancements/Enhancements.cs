/*
 * Reads and edits a database file of shell-side and tube-side enhancements. Each side has an ID
 * table (numeric ID, Name, Identification) and a data table of Re, Co and F values keyed by that
 * numeric ID. The ID tables are cached per side in EnhancementItems lists, which are loaded on
 * first request and reloaded before every position lookup and after a committed add. Data rows are
 * shown as a fixed three-row sheet with one column per stored row, and they are saved from
 * CurrentDataGrid by deleting all rows of an ID and then writing the grid's columns. Adding an
 * item takes three steps: StartAddEnhancement puts a blank item in the cache, then either
 * CancelAddEnhancement removes it or CommitAddEnhancement inserts it and saves its data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure.CommonControls.DataGrids;
using ATVInterfacesVB;
using DatabaseManager;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    public class Enhancements : ModelBase
    {
        /// <summary>
        /// Number of columns in the sheet built by GetEmptyDataSheet; each stored data row fills
        /// one column, so a sheet has room for 16 points.
        /// </summary>
        public const int ColumnNum = 16;
        #region Data Sheet Parameters
        /// <summary>
        /// Column names used for access by name, both in the RowFilter text and when reading the
        /// filtered DataView.
        /// </summary>
        private const string DataColumnId = "ID";
        private const string DataColumnRe = "Re";
        private const string DataColumnCo = "Co";
        private const string DataColumnF = "F";
        /// <summary>
        /// Positional column indexes into the data tables, used for reads and writes by index: ID
        /// at 0, then Re, Co and F at 1 to 3.
        /// </summary>
        private const int DataRowID = 0;
        private const int DataRowRe = 1;
        private const int DataRowCo = 2;
        private const int DataRowF = 3;
        #endregion
        private string dbPathAndName;
        /// <summary>
        /// Per-side caches of the ID tables. They are null until first loaded and afterwards are
        /// cleared and refilled in place, so a caller holding the list sees each reload.
        /// </summary>
        private EnhancementItems _allShellEnhancements;
        private EnhancementItems _allTubeEnhancements;

        /// <summary>
        /// Grid whose first three rows hold the Re, Co and F values to save. It must be set before
        /// UpdateEnhancement or CommitAddEnhancement, because both read it through UpdateData.
        /// </summary>
        internal EDRInputRowDataGridViewModel CurrentDataGrid { get; set; }

        /// <summary>
        /// Check if database is read only.
        /// </summary>
        private void CheckDBReadOnly(string dbName)
        {
            // Sets DBReadOnly from the read-only attribute of the database file.
            var dbInfo = new FileInfo(dbName);
            DBReadOnly = dbInfo.IsReadOnly;
        }

        private string dbName = "EnhancedSurfaces.mdf";
        public Enhancements(IATVService mService)
        {
            Service = mService;
            // Resolves the full path of the database file through the base class; every query in
            // this class uses this path.
            dbPathAndName = GetCustomizedDBPath(dbName);
        }

        public bool DBReadOnly { get; private set; }

        /// <summary>
        /// Returns plain name arrays for both sides, one entry per ID-table row in table order. If
        /// the shell table has no Name column, the shell array keeps its row count but every entry
        /// stays null.
        /// </summary>
        public void GetAllEnhancementNames(out string[] shellNames, out string[] tubeNames)
        {
            shellNames = new string[0];
            tubeNames = new string[0];
            DataTable shellTable = DatabaseHelper2.Instance.GetEntireDataTable("ShellSideIDs", dbPathAndName);
            shellNames = new string[shellTable.Rows.Count];
            var shellNameIndex = shellTable.Columns.IndexOf("Name");
            if (shellNameIndex > -1)
            {
                for (var k = 0; k < shellTable.Rows.Count; k++)
                {
                    shellNames[k] = shellTable.Rows[k][shellNameIndex].ToString();
                }
            }

            var tubeTable = DatabaseHelper2.Instance.GetEntireDataTable("TubeSideIDs", dbPathAndName);
            tubeNames = new string[tubeTable.Rows.Count];
            var tubeNameIndex = tubeTable.Columns.IndexOf("Name");
            for (var k = 0; k < tubeTable.Rows.Count; k++)
            {
                tubeNames[k] = tubeTable.Rows[k][tubeNameIndex].ToString();
            }
        }

        /// <summary>
        /// Returns the cached list for a side and loads it from the database on first use.
        /// Undefined or any other side returns null.
        /// </summary>
        internal EnhancementItems GetAllEnhancements(ExchangerSide selectedSide)
        {
            switch (selectedSide)
            {
                case ExchangerSide.Tube:
                    if (_allTubeEnhancements == null)
                    {
                        GetAllTubeEnhancements();
                    }
                    return _allTubeEnhancements;

                case ExchangerSide.Shell:
                    if (_allShellEnhancements == null)
                    {
                        GetAllShellEnhancements();
                    }
                    return _allShellEnhancements;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds the shell cache from ShellSideIDs with one item per row. Identification becomes
        /// Id, Name stays Name, and the numeric ID column becomes InternalId, which is 0 when it
        /// does not parse as an int.
        /// </summary>
        private void GetAllShellEnhancements()
        {
            DataTable shellTable = DatabaseHelper2.Instance.GetEntireDataTable("ShellSideIDs", dbPathAndName);

            if (_allShellEnhancements == null)
            {
                _allShellEnhancements = new EnhancementItems();
            }
            else
            {
                _allShellEnhancements.Clear();
            }

            var idIndex = shellTable.Columns.IndexOf(DataColumnId);
            var nameIndex = shellTable.Columns.IndexOf("Name");
            var identificationIndex = shellTable.Columns.IndexOf("Identification");
            for (var k = 0; k < shellTable.Rows.Count; k++)
            {
                int result;
                _allShellEnhancements.Add(new EnhancementItem
                {
                    Id = shellTable.Rows[k][identificationIndex].ToString(),
                    Name = shellTable.Rows[k][nameIndex].ToString(),
                    InternalId = int.TryParse(shellTable.Rows[k][idIndex].ToString(), out result) ? result : 0
                });
            }
        }
        /// <summary>
        /// Same as GetAllShellEnhancements, but reads TubeSideIDs into the tube cache.
        /// </summary>
        private void GetAllTubeEnhancements()
        {
            DataTable tubeTable = DatabaseHelper2.Instance.GetEntireDataTable("TubeSideIDs", dbPathAndName);
            if (_allTubeEnhancements == null)
            {
                _allTubeEnhancements = new EnhancementItems();
            }
            else
            {
                _allTubeEnhancements.Clear();
            }

            var idIndex = tubeTable.Columns.IndexOf(DataColumnId);
            var nameIndex = tubeTable.Columns.IndexOf("Name");
            var identificationIndex = tubeTable.Columns.IndexOf("Identification");
            for (var k = 0; k < tubeTable.Rows.Count; k++)
            {
                int result;
                _allTubeEnhancements.Add(new EnhancementItem
                {
                    Id = tubeTable.Rows[k][identificationIndex].ToString(),
                    Name = tubeTable.Rows[k][nameIndex].ToString(),
                    InternalId = int.TryParse(tubeTable.Rows[k][idIndex].ToString(), out result) ? result : 0
                });
            }
        }

        internal DataTable GetDataSheet(ExchangerSide selectedSide, int internalId)
        {
            // An Undefined side or a negative ID yields no sheet.
            if (selectedSide == ExchangerSide.Undefined || internalId < 0)
            {
                return null;
            }

            DataTable dataTable = null;
            switch (selectedSide)
            {
                case ExchangerSide.Tube:
                    dataTable = DatabaseHelper2.Instance.GetEntireDataTable("TubeSideData", dbPathAndName);
                    break;
                case ExchangerSide.Shell:
                    dataTable = DatabaseHelper2.Instance.GetEntireDataTable("ShellSideData", dbPathAndName);
                    break;
            }
            // Narrows the table's default view to this ID's rows before they are copied into sheet
            // columns.
            FilterDataByInternalId(dataTable, internalId);

            return GetDataSheetFromSourceView(dataTable.DefaultView);
        }

        private void FilterDataByInternalId(DataTable table, int internalId)
        {
            // Builds a filter expression such as ID='7', which compares the ID column with the
            // quoted number.
            table.DefaultView.RowFilter = DataColumnId + "='" + internalId + "'";
        }

        /// <summary>
        /// Maps a list position to a stored ID. Values of 1 or less pass through unchanged, and
        /// higher numbers select cache index number - 2, so 2 gives the first item's InternalId.
        /// The cache is reloaded first, and a number past the end of the list also returns the
        /// number itself.
        /// </summary>
        public int GetInternalID(ExchangerSide side, int number)
        {
            var result = number;
            if (number > 1)
            {
                switch (side)
                {
                    case ExchangerSide.Tube:
                        GetAllTubeEnhancements();
                        if (_allTubeEnhancements != null && _allTubeEnhancements.Count > (number - 2))
                        {
                            result = _allTubeEnhancements[number - 2].InternalId;
                        }
                        break;
                    case ExchangerSide.Shell:
                        GetAllShellEnhancements();
                        if (_allShellEnhancements != null && _allShellEnhancements.Count > (number - 2))
                        {
                            result = _allShellEnhancements[number - 2].InternalId;
                        }
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Uses the same position mapping as GetInternalID but returns the item's Identification
        /// text. A number of 1 or less, or one past the end of the list, gives an empty string.
        /// </summary>
        public string GetID(ExchangerSide side, int number)
        {
            var result = string.Empty;
            if (number > 1)
            {
                switch (side)
                {
                    case ExchangerSide.Tube:
                        GetAllTubeEnhancements();
                        if (_allTubeEnhancements != null && _allTubeEnhancements.Count > (number - 2))
                        {
                            result = _allTubeEnhancements[number - 2].Id;
                        }
                        break;
                    case ExchangerSide.Shell:
                        GetAllShellEnhancements();
                        if (_allShellEnhancements != null && _allShellEnhancements.Count > (number - 2))
                        {
                            result = _allShellEnhancements[number - 2].Id;
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads only this ID's rows through a filtered query and turns each row into one item,
        /// reading Re, Co and F by position. Any side other than Tube or Shell returns null.
        /// </summary>
        public EnhancementDataItem[] GetEnhancementDataItems(ExchangerSide side, int internalId)
        {
            EnhancementDataItem[] result = null;
            switch (side)
            {
                case ExchangerSide.Tube:
                    var tubeTable = DatabaseHelper2.Instance.GetFilteredDataTable("TubeSideData", DataColumnId, internalId, dbPathAndName);
                    result = new EnhancementDataItem[tubeTable.Rows.Count];
                    for (var k = 0; k < tubeTable.Rows.Count; k++)
                    {
                        result[k] = new EnhancementDataItem
                        {
                            Co = tubeTable.Rows[k][DataRowCo].ToString(),
                            F = tubeTable.Rows[k][DataRowF].ToString(),
                            Re = tubeTable.Rows[k][DataRowRe].ToString()
                        };
                    }
                    break;
                case ExchangerSide.Shell:
                    var shellTable = DatabaseHelper2.Instance.GetFilteredDataTable("ShellSideData", DataColumnId, internalId, dbPathAndName);
                    result = new EnhancementDataItem[shellTable.Rows.Count];
                    for (var k = 0; k < shellTable.Rows.Count; k++)
                    {
                        result[k] = new EnhancementDataItem
                        {
                            Co = shellTable.Rows[k][DataRowCo].ToString(),
                            F = shellTable.Rows[k][DataRowF].ToString(),
                            Re = shellTable.Rows[k][DataRowRe].ToString()
                        };
                    }
                    break;
            }
            return result;

        }
        /// <summary>
        /// Builds a blank sheet with 16 string columns named 1 to 16 and three empty rows, which
        /// hold Re, Co and F in that order.
        /// </summary>
        internal static DataTable GetEmptyDataSheet()
        {
            var dataTable = new DataTable();
            for (var k = 1; k <= ColumnNum; k++)
            {
                dataTable.Columns.Add(new DataColumn(k.ToString(), typeof(string)));
            }

            for (var l = 0; l < 3; l++)
            {
                var newRow = dataTable.NewRow();
                dataTable.Rows.Add(newRow);
            }
            return dataTable;
        }

        /// <summary>
        /// Transposes the view: stored row k goes to sheet column k, with its Re, Co and F values
        /// in sheet rows 0, 1 and 2. For example, three stored rows fill columns 1 to 3 and leave
        /// the other 13 columns blank.
        /// </summary>
        private DataTable GetDataSheetFromSourceView(DataView sourceView)
        {
            var resultDataTable = GetEmptyDataSheet();
            for (var k = 0; k < sourceView.Count; k++)
            {
                resultDataTable.Rows[0][k] = sourceView[k][DataColumnRe];
                resultDataTable.Rows[1][k] = sourceView[k][DataColumnCo];
                resultDataTable.Rows[2][k] = sourceView[k][DataColumnF];
            }

            return resultDataTable;
        }

        /// <summary>
        /// Appends the grid's points as new rows to the full ShellSideData table, all under the
        /// given ID. Columns are read from left to right, and reading stops at the first column
        /// where Re, Co and F all fail to parse, so later columns are skipped even if they are
        /// filled. A column where only some values parse stores just those values.
        /// </summary>
        private DataTable GetShellDataTable(int internalId)
        {
            var dataTable = DatabaseHelper2.Instance.GetEntireDataTable("ShellSideData", dbPathAndName);

            for (var k = 0; k < CurrentDataGrid.Columns.Count; k++)
            {
                var xValue = GetDoubleValue(CurrentDataGrid.GetCellValue(CurrentDataGrid.Source[0], k));
                var yValue = GetDoubleValue(CurrentDataGrid.GetCellValue(CurrentDataGrid.Source[1], k));
                var fValue = GetDoubleValue(CurrentDataGrid.GetCellValue(CurrentDataGrid.Source[2], k));
                if (!(xValue.HasValue || yValue.HasValue || fValue.HasValue))
                {
                    break;
                }
                var row = dataTable.NewRow();
                row[DataRowID] = internalId;
                if (yValue.HasValue)
                {
                    row[DataRowCo] = yValue.Value.ToString();
                }
                if (xValue.HasValue)
                {
                    row[DataRowRe] = xValue.Value.ToString();
                }
                if (fValue.HasValue)
                {
                    row[DataRowF] = fValue.Value.ToString();
                }

                dataTable.Rows.Add(row);
            }

            return dataTable;
        }
        /// <summary>
        /// Same as GetShellDataTable, but appends to TubeSideData.
        /// </summary>
        private DataTable GetTubeDataTable(int internalId)
        {
            var dataTable = DatabaseHelper2.Instance.GetEntireDataTable("TubeSideData", dbPathAndName);

            for (var k = 0; k < CurrentDataGrid.Columns.Count; k++)
            {
                var xValue = GetDoubleValue(CurrentDataGrid.GetCellValue(CurrentDataGrid.Source[0], k));
                var yValue = GetDoubleValue(CurrentDataGrid.GetCellValue(CurrentDataGrid.Source[1], k));
                var fValue = GetDoubleValue(CurrentDataGrid.GetCellValue(CurrentDataGrid.Source[2], k));
                if (!(xValue.HasValue || yValue.HasValue || fValue.HasValue))
                {
                    break;
                }
                var row = dataTable.NewRow();
                row[DataRowID] = internalId;
                if (yValue.HasValue)
                {
                    row[DataRowCo] = yValue.Value.ToString();
                }
                if (xValue.HasValue)
                {
                    row[DataRowRe] = xValue.Value.ToString();
                }
                if (fValue.HasValue)
                {
                    row[DataRowF] = fValue.Value.ToString();
                }

                dataTable.Rows.Add(row);
            }

            return dataTable;
        }

        /// <summary>
        /// Returns null for a missing cell or for text that does not parse as a double; parsing
        /// follows the current culture.
        /// </summary>
        private double? GetDoubleValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            double result;
            return double.TryParse(value.ToString(), out result) ? (double?)result : null;
        }

        /// <summary>
        /// Saves the grid for one ID by first deleting that ID's data rows and then writing the
        /// built table, so the stored points are replaced rather than added to.
        /// </summary>
        private void UpdateData(ExchangerSide side, int internalId)
        {
            DeleteDataOfId(side, internalId);
            switch (side)
            {
                case ExchangerSide.Tube:
                    DatabaseHelper2.Instance.UpdateTableInDatabase("TubeSideData", dbPathAndName, GetTubeDataTable(internalId), false);
                    break;

                case ExchangerSide.Shell:
                    DatabaseHelper2.Instance.UpdateTableInDatabase("ShellSideData", dbPathAndName, GetShellDataTable(internalId), false);
                    break;
            }
        }

        /// <summary>
        /// Removes every data row of one ID with a parameterized delete.
        /// </summary>
        private void DeleteDataOfId(ExchangerSide side, int internalId)
        {
            var query = string.Empty;
            switch (side)
            {
                case ExchangerSide.Tube:
                    query = "Delete from TubeSideData where ID=@id";
                    break;
                case ExchangerSide.Shell:
                    query = "Delete from ShellSideData where ID=@id";
                    break;
            }
            var queryParameters = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("@id", internalId) };
            DatabaseHelper2.Instance.PerformCommandParameters(query, queryParameters, dbPathAndName);
        }

        /// <summary>
        /// Removes the item from the side's cache and deletes its ID-table row. Rows are matched by
        /// Identification, so every row with that Identification is deleted.
        /// </summary>
        internal void DeleteEnhancement(ExchangerSide side, EnhancementItem item)
        {
            var query = string.Empty;
            switch (side)
            {
                case ExchangerSide.Tube:
                    query = "DELETE FROM TubeSideIDs WHERE (Identification)=@identification;";
                    _allTubeEnhancements.Remove(item);
                    break;
                case ExchangerSide.Shell:
                    query = "DELETE FROM ShellSideIDs WHERE (Identification)=@identification;";
                    _allShellEnhancements.Remove(item);
                    break;
            }
            var queryParameters = new List<KeyValuePair<string, object>> 
            { 
                new KeyValuePair<string, object>("@identification", item.Id)
            };
            DatabaseHelper2.Instance.PerformCommandParameters(query, queryParameters, dbPathAndName);
        }

        /// <summary>
        /// Renames an entry by matching its old Identification and Name together. It then replaces
        /// the entry's data rows with the grid's contents under the unchanged InternalId.
        /// </summary>
        internal void UpdateEnhancement(ExchangerSide side, EnhancementItem newItem, EnhancementItem originalItem)
        {
            var query = string.Empty;
            switch (side)
            {
                case ExchangerSide.Tube:
                    query = "UPDATE TubeSideIDs SET [Name]=@NameSet, [Identification]=@IdentificationSet WHERE [Identification]=@IdentificationWhere AND[Name]=@NameWhere;";
                    break;
                case ExchangerSide.Shell:
                    query = "UPDATE ShellSideIDs SET [Name]=@NameSet, [Identification]=@IdentificationSet WHERE [Identification]=@IdentificationWhere AND[Name]=@NameWhere;";
                    break;
            }
            var queryParameters = new List<KeyValuePair<string, object>> 
            { 
                new KeyValuePair<string, object>("@NameSet", newItem.Name),
                new KeyValuePair<string, object>("@IdentificationSet", newItem.Id), 
                new KeyValuePair<string, object>("@IdentificationWhere", originalItem.Id), 
                new KeyValuePair<string, object>("@NameWhere", originalItem.Name)
            };
            DatabaseHelper2.Instance.PerformCommandParameters(query, queryParameters, dbPathAndName);
            UpdateData(side, originalItem.InternalId);
        }

        /// <summary>
        /// Begins an add by placing a blank item in the side's cache so the list can show it. The
        /// cache must already be loaded through GetAllEnhancements, and the add ends with
        /// CancelAddEnhancement or CommitAddEnhancement.
        /// </summary>
        internal EnhancementItem StartAddEnhancement(ExchangerSide side)
        {
            EnhancementItem result = new EnhancementItem();
            switch (side)
            {
                case ExchangerSide.Tube:
                    _allTubeEnhancements.Add(result);
                    break;
                case ExchangerSide.Shell:
                    _allShellEnhancements.Add(result);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Drops the pending blank item from the cache without touching the database.
        /// </summary>
        internal void CancelAddEnhancement(ExchangerSide side, EnhancementItem item)
        {
            switch (side)
            {
                case ExchangerSide.Tube:
                    _allTubeEnhancements.Remove(item);
                    break;
                case ExchangerSide.Shell:
                    _allShellEnhancements.Remove(item);
                    break;
            }
        }

        /// <summary>
        /// Does nothing while Name or Id is null. Otherwise it inserts the ID row, reloads the
        /// cache so the stored item with its new InternalId replaces the pending one, and saves the
        /// grid's data under the new ID.
        /// </summary>
        internal void CommitAddEnhancement(ExchangerSide side, EnhancementItem item)
        {
            if (item.Name == null || item.Id == null)
            {
                return;
            }

            var newId = AddEnhancementToIDDatabase(side, item);
            switch (side)
            {
                case ExchangerSide.Tube:
                    GetAllTubeEnhancements();
                    break;
                case ExchangerSide.Shell:
                    GetAllShellEnhancements();
                    break;
            }
            UpdateData(side, newId);
        }

        /// <summary>
        /// Inserts a Name and Identification row and returns the ID the database assigns, parsed as
        /// an int. It returns -1 without writing when either value is null.
        /// </summary>
        internal int AddEnhancementToIDDatabase(ExchangerSide side, EnhancementItem item)
        {
            if (item.Name == null || item.Id == null)
            {
                return -1;
            }
            var query = string.Empty;
            switch (side)
            {
                case ExchangerSide.Tube:
                    query = "INSERT INTO TubeSideIDs (Name, Identification) VALUES(@name, @id);";
                    break;
                case ExchangerSide.Shell:
                    query = "INSERT INTO ShellSideIDs (Name, Identification) VALUES(@name, @id);";
                    break;
            }
            var queryParameters = new List<KeyValuePair<string, object>> 
            { 
                new KeyValuePair<string, object>("@name", item.Name),
                new KeyValuePair<string, object>("@id", item.Id), 
            };
            return int.Parse(DatabaseHelper2.Instance.AddItemAndGetNewID(query, queryParameters, dbPathAndName).ToString());
        }
    }
}
