using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ATVInterfacesVB;
using BelneLia.EDR.Infrastructure.ErrorReporter;
using BelneLia.EDR.Components.Configuration;

#nullable enable
namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB
{
    /// <summary>
    /// Holds the frequent-use list in memory; rows come from the Material_Set1 table and output
    /// names from the MatOutNames.PDA binary file.
    /// </summary>
    public class FreqUseMatData
    {
        private readonly IATVService mService;

        private readonly IATVApp mApp;

        private string FrequentUseDatabaseName = string.Empty;

        private Dictionary<int, string>? DatabaseClassList;

        private Dictionary<int, string>? DatabaseTypeList;

        private bool DeleteDataBaseError = false;
         
        private IATVList? mListClass;

        private IATVList? mListType;

        /// <summary>
        /// Keyed by material number; stays null after GetMatOutName finds no file anywhere, and the
        /// add methods retry the load then.
        /// </summary>
        private Dictionary<int, string> MatOutName = new Dictionary<int, string>();

        private readonly string FreqUser_BJACMatName = "NameLong";

        private readonly string FreqUser_BJACMatClass = "MatClass";

        private readonly string FreqUser_BJACMatType = "MatType";

        private readonly string FreqUser_BJACNo = "BJACNo";

        private readonly string CS_UTILITIES = "UTILITIES";

        private readonly string CS_FrequentUseComponents_MDF = @"\FrequentUseComponents.MDF";

        private readonly string CS_DAT_MDB_FrequentUseComponents_MDF = @"DAT\MDF\FrequentUseComponents.MDF";

        private readonly string CS_FrequentUseComponents_MDL = @"\FrequentUseComponents_log.ldf";

        private readonly string CS_DAT_MDB_FrequentUseComponents_MDL = @"DAT\MDF\FrequentUseComponents_log.ldf";

        private readonly string CS_SELECT_From_Material_Set1 = "SELECT * FROM Material_Set1";

        private readonly string CS_Delete_From_Material_Set1 = "DELETE FROM Material_Set1";

        private readonly string CS_DAT_MDF = @"DAT\MDF";

        private readonly string CS_MatOutNames_PDA = "MatOutNames.PDA";

        private readonly string CS_Material_Set1 = "Material_Set1";

        public FreqUseMatData(IATVApp pApp)
        {
            mService = pApp.ATVService as IATVService;
            if (mService is not null)
            {
                mApp = mService.GetAppByName(CS_UTILITIES);
            }

            // Without the UTILITIES app there are no lookup lists, so loading stops and the item
            // collection stays null.
            if (mApp is null)
            {
                return;
            }
            // Lookup lists must exist before loading, because rows are translated from keys to
            // display text through them.
            Initialize();

            // For first time when the database has not been copied to Customization path
            // we need to copy the database from Install path to Customization path
            // later we will ALWAYS use the database from customization path
            SetFreUseDatabaseName(mService);

            GetFrequentUseComp();
        }

        private void Initialize()
        {
            bool retValue = true;

            DatabaseClassList = new Dictionary<int, string>();
            DatabaseTypeList = new Dictionary<int, string>();

            // Lists come in the app's language, so stored keys turn into localized text.
            mListClass = mService!.GetList(FreqUser_BJACMatClass, mApp.Language, ref retValue);
            mListType = mService.GetList(FreqUser_BJACMatType, mApp.Language, ref retValue);

            for (int index = 0; index < mListClass.Count; index++)
            {
                // A key repeated in a list makes Add throw.
                DatabaseClassList.Add(mListClass[index].Key, mListClass[index].Item);
            }

            for (int index = 0; index < mListType.Count; index++)
            {
                DatabaseTypeList.Add(mListType[index].Key, mListType[index].Item);
            }
        }

        public void SetFreUseDatabaseName(IATVService pSer)
        {
            #region [Customized first path]

            // the first thing is we need to get customized database path, because if we find the customized path
            // we will copy the dat files to there.
            // if we could not find the customized path, we will use the database in the installation DAT path.
            // we copy the log file too, because without it we could not read out the database file.
            string strCustomizedFolder = string.Empty;
            string strLogFileName = string.Empty;
            strCustomizedFolder = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            if (strCustomizedFolder.Length > 0)
            {
                // new we get the database name and log name
                strLogFileName = strCustomizedFolder + CS_FrequentUseComponents_MDL;
                strCustomizedFolder = strCustomizedFolder + CS_FrequentUseComponents_MDF;

                // Copy only when the customized file is absent, so user edits there are never
                // overwritten.
                if (RegHelper.CheckDir(strCustomizedFolder).Length == 0)
                {
                    File.Copy(pSer.GetPath() + CS_DAT_MDB_FrequentUseComponents_MDF, strCustomizedFolder);
                    // An old log file left there is replaced.
                    File.Copy(pSer.GetPath() + CS_DAT_MDB_FrequentUseComponents_MDL, strLogFileName, true);
                    // the mdf file and ldf comes from read only folder, it has read only attributes,
                    // if we don't change the access attribute the copy only can copy this file, but could not
                    // help the program to modify data any more.
                    File.SetAttributes(strCustomizedFolder, FileAttributes.Normal);
                    File.SetAttributes(strLogFileName, FileAttributes.Normal);
                }
            }
            else
            {
                // if we don't have customized database file, we use installation database file.
                strCustomizedFolder = pSer.GetPath() + CS_DAT_MDB_FrequentUseComponents_MDF;
            }
            FrequentUseDatabaseName = strCustomizedFolder;
            #endregion
        }

        public DataGridMaterialDataItems FreqDataGridMaterialDataItems { get; set; } = new DataGridMaterialDataItems();

        public void GetFrequentUseComp()
        {
            int nameIndex = -1;
            int matclassIndex = -1;
            int mattypeIndex = -1;
            int bjacnIndex = -1;
            DataSet tempDataSet = new DataSet();

            try
            {
                tempDataSet = DatabaseManager.DatabaseHelper2.Instance.GetDataSet(CS_SELECT_From_Material_Set1, FrequentUseDatabaseName);
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(e.Source, ErrorLevel.Critical, e.Message, false, true, true);
            }

            // A failed query leaves the empty DataSet, so the grid keeps its previous state (at first an
            // empty list).
            if (tempDataSet.Tables.Count == 0)
            {
                return;
            }

            for (int col_number = 0; col_number < tempDataSet.Tables[0].Columns.Count; col_number++)
            {
                // Columns are found by trimmed caption rather than position, so column order in
                // the table does not matter.
                string col_name = tempDataSet.Tables[0].Columns[col_number].Caption!;

                if (col_name.Trim() == FreqUser_BJACMatName)
                {
                    nameIndex = col_number;
                }
                else if (col_name.Trim() == FreqUser_BJACMatClass)
                {
                    matclassIndex = col_number;
                }
                else if (col_name.Trim() == FreqUser_BJACMatType)
                {
                    mattypeIndex = col_number;
                }
                else if (col_name.Trim() == FreqUser_BJACNo)
                {
                    bjacnIndex = col_number;
                }
            }

            // Any of the four columns missing leaves the list untouched instead of half-filled.
            if (nameIndex < 0 || matclassIndex < 0 || mattypeIndex < 0 || bjacnIndex < 0)
            {
                return;
            }

            // Clearing rather than replacing keeps existing bindings on the same collection.
            if (FreqDataGridMaterialDataItems == null)
            {
                FreqDataGridMaterialDataItems = new DataGridMaterialDataItems();
            }
            else
            {
                FreqDataGridMaterialDataItems.Clear();
            }

            MatOutName = GetMatOutName();
            for (int row_number = 0; row_number < tempDataSet.Tables[0].Rows.Count; row_number++)
            {
                DataGridMaterialDataItem theNewItem = new DataGridMaterialDataItem();
                theNewItem.MaterialName = tempDataSet.Tables[0].Rows[row_number][nameIndex].ToString()!;
                theNewItem.MaterialNo = tempDataSet.Tables[0].Rows[row_number][bjacnIndex].ToString()!;
                int getListIndex = mListType!.GetListIndex(tempDataSet.Tables[0].Rows[row_number][mattypeIndex].ToString()!.Trim());
                // GetListIndex signals no match with a large negative number, so the text becomes
                // empty.
                if (getListIndex > -10000) // not null return
                {
                    theNewItem.MaterialType = mListType[getListIndex].Item;
                }
                else
                {
                    theNewItem.MaterialType = "";
                }

                getListIndex = mListClass!.GetListIndex(tempDataSet.Tables[0].Rows[row_number][matclassIndex].ToString()!.Trim());
                if (getListIndex > -10000)
                {
                    theNewItem.MaterialClass = mListClass[getListIndex].Item;
                }
                else
                {
                    theNewItem.MaterialClass = "";
                }

                // A non-numeric BJACNo makes int.Parse throw and stops the load.
                int iMatNo = int.Parse(theNewItem.MaterialNo);
                if (MatOutName != null && MatOutName.ContainsKey(iMatNo))
                {
                    theNewItem.MaterilOutName = MatOutName[iMatNo];
                }
                else
                {
                    theNewItem.MaterilOutName = "";
                }
                FreqDataGridMaterialDataItems.Add(theNewItem);
            }
        }
        #region Methods
        /// <summary>
        /// Returns null only when the file exists in neither place; the installation copy is first
        /// copied to the customized folder.
        /// </summary>
        private Dictionary<int, string>? GetMatOutName()
        {
            string strCustomizedFolder = string.Empty;
            // The key is 'MatNo'; The value is 'MatOutName'.
            Dictionary<int, string> retDic = new Dictionary<int, string>();
            string strCurValue = string.Empty;

            //MatOutNames.PDA
            // first go to customized path
            strCustomizedFolder = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, CS_MatOutNames_PDA);
            // Without a customized folder the installation file itself is used, as for the database.
            if (ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder.Length == 0)
                strCustomizedFolder = Path.Combine(((IATVService)(mApp!.ATVService)).GetPath()!, @"DAT\MDF\" + CS_MatOutNames_PDA);

            if (!File.Exists(strCustomizedFolder))
            {
                // second go to installation path
                string strPath = Path.Combine(((IATVService)(mApp!.ATVService)).GetPath()!, @"DAT\MDF\" + CS_MatOutNames_PDA);

                if (File.Exists(strPath) == false)
                {
                    return null;
                }
                // no matter where it is we will save this file to customized path
                File.Copy(strPath, strCustomizedFolder);
                // the file from readonly default is in ReadOnly attribute
                // later if we want to write it back, it will has problem
                File.SetAttributes(strCustomizedFolder, FileAttributes.Normal);
            }

            using FileStream fileIn = new FileStream(strCustomizedFolder, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fileIn, Encoding.ASCII);

            // Each record is 44 bytes: a 4-byte int number then 40 ASCII chars. A truncated last
            // record throws at end of stream; the file is closed all the same.
            while (fileIn.Position < fileIn.Length)
            {
                int iMatNo = reader.ReadInt32(); // Integer 4byte

                for (int i = 0; i < 40; i++)
                {
                    char curChar = reader.ReadChar();
                    strCurValue += curChar.ToString();
                }

                // Get '\0' position.
                int zeroIndex = strCurValue.IndexOf("\0");
                // The name ends at the first NUL; a NUL at position 0 is kept and the later Trim
                // leaves it.
                if (zeroIndex > 0)
                {
                    strCurValue = strCurValue.Substring(0, zeroIndex);
                }

                // A repeated number keeps the last record's name.
                retDic[iMatNo] = strCurValue.Trim();
                strCurValue = string.Empty;
            }

            reader.Close();

            return retDic;
        }

        public void AddUserItemFromGeneralSearch(CGeneralSearchControl.MaterialDataItem SelectData)
        {
            DataGridMaterialDataItem theNewItem = new DataGridMaterialDataItem();

            // if it colud not get the MatOutNames, recalculate it
            if (MatOutName == null)
            {
                MatOutName = GetMatOutName();
            }

            // Get matOutName by MaterialNo.
            int iMatNo = int.Parse(SelectData.MaterialNo);
            if (MatOutName != null && MatOutName.ContainsKey(iMatNo))
            {
                theNewItem.MaterilOutName = MatOutName[iMatNo];
            }
            else
            {
                theNewItem.MaterilOutName = string.Empty;
            }

            theNewItem.MaterialName = SelectData.MaterialName;
            theNewItem.MaterialClass = SelectData.MaterialClass;
            theNewItem.MaterialNo = SelectData.MaterialNo;
            theNewItem.MaterialType = SelectData.MaterialType;

            // Confirm whether record exist or not.
            foreach (DataGridMaterialDataItem item in FreqDataGridMaterialDataItems)
            {
                if (item.MaterialName == theNewItem.MaterialName &&
                    item.MaterialNo == theNewItem.MaterialNo &&
                    item.MaterialType == theNewItem.MaterialType &&
                    item.MaterialClass == theNewItem.MaterialClass &&
                    item.MaterilOutName == theNewItem.MaterilOutName)
                {
                    return;
                }
            }

            FreqDataGridMaterialDataItems.Add(theNewItem);
        }

        public void AddUserItemFromAdvancedSearch(CAdvancedSearch.MatchesItem SelectData)
        {
            DataGridMaterialDataItem theNewItem = new DataGridMaterialDataItem();

            // if it colud not get the MatOutNames, recalculate it
            if (MatOutName == null)
            {
                MatOutName = GetMatOutName();
            }

            // Get matOutName by MaterialNo.
            int iMatNo = int.Parse(SelectData.BJACNo);
            if (MatOutName != null && MatOutName.ContainsKey(iMatNo))
            {
                theNewItem.MaterilOutName = MatOutName[iMatNo];
            }
            else
            {
                theNewItem.MaterilOutName = "";
            }

            theNewItem.MaterialName = SelectData.BJACMatName;
            theNewItem.MaterialNo = SelectData.BJACNo;

            // Advanced search gives raw type and class keys, translated here to display text as
            // when loading.
            int getListIndex = mListType!.GetListIndex(SelectData.BJACMatType.Trim());
            if (getListIndex > -10000) // not null return
            {
                theNewItem.MaterialType = mListType[getListIndex].Item;
            }
            else
            {
                theNewItem.MaterialType = "";
            }

            getListIndex = mListClass!.GetListIndex(SelectData.BJACMatClass.Trim());
            if (getListIndex > -10000) // not null return
            {
                theNewItem.MaterialClass = mListClass[getListIndex].Item;
            }
            else
            {
                theNewItem.MaterialClass = "";
            }

            foreach (DataGridMaterialDataItem item in FreqDataGridMaterialDataItems)
            {
                if (item.MaterialName == theNewItem.MaterialName &&
                    item.MaterialNo == theNewItem.MaterialNo &&
                    item.MaterialType == theNewItem.MaterialType &&
                    item.MaterialClass == theNewItem.MaterialClass &&
                    item.MaterilOutName == theNewItem.MaterilOutName)
                {
                    return;
                }
            }

            FreqDataGridMaterialDataItems.Add(theNewItem);
        }

        internal void DeleteFreqMatItem(DataGridMaterialDataItem item)
        {
            if (item == null)
            {
                return;
            }
            FreqDataGridMaterialDataItems.Remove(item);
        }

        internal void SaveFrequentUseComp()
        {
            string local_FrequentUseDatabaseName = FrequentUseDatabaseName;

            if (!File.Exists(FrequentUseDatabaseName))
            {
                return;
            }

            // The table is wiped before rewriting; if the delete fails nothing is written, so old
            // rows stay.
            DeleteFrequentUseData();

            if (DeleteDataBaseError == true)
            {
                return;
            }

            try
            {
                DataTable myDataTable = DatabaseManager.DatabaseHelper2.Instance.GetDataTable(CS_SELECT_From_Material_Set1, CS_Material_Set1, local_FrequentUseDatabaseName);

                foreach (DataGridMaterialDataItem item in FreqDataGridMaterialDataItems)
                {
                    DataRow row = myDataTable.NewRow();
                    row[FreqUser_BJACMatName] = item.MaterialName.Trim();

                    // Display text maps back to its key; empty or unknown text gives 0, which loads
                    // back as empty text.
                    int classKey = DatabaseClassList!.Where(o => o.Value == item.MaterialClass).Select(r => r.Key).FirstOrDefault();
                    row[FreqUser_BJACMatClass] = classKey;
                    int typeKey = DatabaseTypeList!.Where(o => o.Value == item.MaterialType).Select(r => r.Key).FirstOrDefault();
                    row[FreqUser_BJACMatType] = typeKey;
                    row[FreqUser_BJACNo] = item.MaterialNo.Trim();
                    myDataTable.Rows.Add(row);
                }

                DatabaseManager.DatabaseHelper2.Instance.UpdateTableInDatabase(CS_Material_Set1, local_FrequentUseDatabaseName, myDataTable, false);
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(e.Source, ErrorLevel.Critical, e.Message, false, true, true);
            }

            // Runs even after a failed table update, so the name file can differ from the
            // database.
            SaveMatOutName();
        }

        internal void DeleteFrequentUseData()
        {
            string local_FrequentUseDatabaseName = FrequentUseDatabaseName;

            if (!File.Exists(local_FrequentUseDatabaseName))
            {
                return;
            }

            DeleteDataBaseError = false;
            try
            {
                // add collection.
                List<string> executeList = new List<string>();
                executeList.Add(CS_Delete_From_Material_Set1);
                // excute.
                DatabaseManager.DatabaseHelper2.Instance.PerformTransaction(executeList, local_FrequentUseDatabaseName);
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(e.Source, ErrorLevel.Critical, e.Message, false, true, true);
                // it happened that sometimes the exception return true, DeleteDataBaseError = false;
                // some the error come to, however save is still actived, which will cause the format off
                DeleteDataBaseError = true;
            }
        }

        /// <summary>
        /// Writes the 44-byte records GetMatOutName reads, in grid order; the installation DAT\MDF
        /// folder is used when there is no customized folder or creating it fails.
        /// </summary>
        private void SaveMatOutName()
        {
            string datPath = string.Empty;
            // save to customized first.
            datPath = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            if (!Directory.Exists(datPath))
            {
                try
                {
                    Directory.CreateDirectory(datPath);
                    datPath = Path.Combine(datPath, CS_MatOutNames_PDA);
                }
                catch
                {
                    datPath = Path.Combine(mService!.GetPath()!, CS_DAT_MDF, CS_MatOutNames_PDA);
                }
            }
            else
            {
                datPath = Path.Combine(datPath, CS_MatOutNames_PDA);
            }

            // FileMode.Create truncates any existing file; the stream stays open if a write
            // throws.
            FileStream fileOut = new FileStream(datPath, FileMode.Create, FileAccess.Write);
            BinaryWriter writer = new BinaryWriter(fileOut, Encoding.ASCII);

            foreach (DataGridMaterialDataItem item in FreqDataGridMaterialDataItems)
            {
                // Trimmed names are written back to the items, so the grid shows the saved form.
                int iMatNo = int.Parse(item.MaterialNo.Trim());
                item.MaterilOutName = item.MaterilOutName.Trim();

                // Begin write.
                // Write the columns (MatNo) int header (4 bytes).
                writer.Write(iMatNo);

                // Write record to ascii file.

                bool nameEnded = false;
                // Each record fills exactly 40 chars: the name, a NUL after the last char or when
                // the 39-char limit is hit, then spaces. E.g. "ABC" writes A,B,C, NUL, then 36
                // spaces.
                for (int i = 0; i < 40; i++)
                {
                    for (int j = i; j < item.MaterilOutName.Length; j++)
                    {
                        if (j >= 39)
                        {
                            nameEnded = true;
                            break;
                        }

                        if (j == item.MaterilOutName.Length - 1)
                        {
                            nameEnded = true;
                        }

                        i++;
                        writer.Write(item.MaterilOutName[j]);
                    }

                    if (nameEnded)
                    {
                        writer.Write('\0');
                        nameEnded = false;
                        continue;
                    }

                    if (i < 40)
                    {
                        //left blank.
                        writer.Write(' ');
                    }
                }
            }
            fileOut.Close();
        }

        #endregion
    }
}
