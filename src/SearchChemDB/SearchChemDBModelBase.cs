using ATVInterfacesVB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Infrastructure.ErrorReporter;

namespace BelneLia.EDR.Components.UtilityForms.SearchChemDB
{
    /// <summary>
    /// SearchChemDBModelBase provide methods working with data base
    /// </summary>
    public class SearchChemDBModelBase : SearchComponentModelBase
    {
        /// <summary>
        /// Gets the chemical database list.
        /// </summary>
        internal CompInfoList BJACDBList
        {
            get { return _BJACDBList; }
        }

        /// <summary>
        /// Gets the user database list.
        /// </summary>
        internal CompInfoList UserDBList
        {
            get { return _UserDBList; }
        }

        /// <summary>
        /// Gets the frequent database list.
        /// </summary>
        internal CompInfoList FreqDBList
        {
            get { return _FreqDBList; }
        }

        /// <summary>
        /// These are the table and column names that FillCompListFromDB and GetTableFromDB read;
        /// they must match the database schema.
        /// </summary>
        protected readonly string C_BJACTableName = "BJACChemDBIndex";
        protected readonly string C_FreqDBFileName = "FrequentUseComponents.MDF";
        protected readonly string C_FreqTableName = "Chemical_Set1";
        protected readonly string C_PropKeyName = "Name";
        protected readonly string C_PropKeyFormula = "Formula";
        protected readonly string C_PropKeyMW = "MW";
        protected readonly string C_PropKeySearchName = "SearchName";

        // title of message box
        protected readonly string C_MsgTitle = "SeachChemDB";

        /// <summary>
        /// Properties
        /// </summary>
        protected CompInfoList _BJACDBList;
        protected CompInfoList _UserDBList;
        protected CompInfoList _FreqDBList;
        
        /// <summary>
        /// Initialize a new instance of SearchChemDBModelBase class
        /// </summary>
        /// <param name="app">ATV app</param>
        public SearchChemDBModelBase(IATVApp app)
        {
            // With a null app, nothing is initialised and the databank list stays empty.
            if (app == null)
            {
                return;
            }

            _App = app;
            Service = _App.ATVService as IATVService;

            // initialize all the items on the window
            InitFromService();

            // initialize database list box
            InitDBList();
        }

        /// <summary>
        /// Initialize all the labels on the window
        /// </summary>
        protected override void InitLabel()
        {
            this._SelectedCaption = GetLabel(this.C_Selected);
        }

        /// <summary>
        /// Initialize the data bank list box
        /// </summary>
        protected override void InitDBList()
        {
            // The order of entries here defines the dataBankIndex values: 0 is chemical and 1 is
            // user.
            _DataBankList.Add(GetLabel(C_BJACDBName));
            _DataBankList.Add(GetLabel(C_UserDBName));
        }

        /// <summary>
        /// Get the chemical database from database
        /// </summary>
        internal bool InitBJCDBList()
        {
            // An empty file name makes GetTableFromDB pass an empty path to the helper.
            return FillCompListFromDB(string.Empty,
                                      C_BJACTableName,
                                      out _BJACDBList);
        }

        /// <summary>
        /// Get the user database from database
        /// </summary>
        internal bool InitUserDBList()
        {
            // The private PDA file in the customized folder wins. When it is absent, the copy
            // under the install path is used instead.
            string configPDAFile = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + "\\D_IDPRIV.PDA";

            if (!File.Exists(configPDAFile))
            {
                configPDAFile = (_App.ATVService as IATVService).GetPath() + "DAT\\PDA\\D_IDPRIV.PDA";
            }

            return FillCompListFromPDA(configPDAFile, out _UserDBList);
        }

        /// <summary>
        /// Get the frequent database from database
        /// </summary>
        internal bool InitFreqDBList()
        {
            return FillCompListFromDB(C_FreqDBFileName,
                                      C_FreqTableName,
                                      out _FreqDBList);
        }

        /// <summary>
        /// Gets the component list from the specified PDA file.
        /// </summary>
        /// <param name="fileName">name of the PDA file</param>
        /// <param name="list">list to be filled</param>
        /// <returns>True-- the file loaded successfully.</returns>
        private bool FillCompListFromPDA(string fileName, out CompInfoList list)
        {
            list = new CompInfoList();
            List<string> lines = null;
            try
            {
                // Any read failure is reported as critical and the method returns false, leaving
                // the list empty but not null.
                lines = File.ReadAllLines(fileName).ToList();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(C_MsgTitle,
                                          ErrorLevel.Critical,
                                          ex.Message,
                                          false,
                                          true,
                                          true);

                return false;
            }

            // The layout is fixed-width: the formula is in columns 10–25 and the name in columns
            // 26–65. A line shorter than 66 characters makes Substring throw.
            foreach (string line in lines)
            {
                // 9x_g,        1/NONE/60.0/100.0             ,0,0,8, Acetylene                   ,8.6,8.6,8.6,0.22313016       ,-2.929157164,-2.847172438,0,10.98,2
                list.Add(new CompInfo()
                {
                    CommonName = line.Substring(26, 40).Trim(),
                    Name = line.Substring(26, 40).Trim().ToUpper(),
                    Formula = line.Substring(10, 16).Trim(),
                });
            }

            return true;
        }

        /// <summary>
        /// Gets the component list from the specified DB file.
        /// </summary>
        /// <param name="dbName">name of the DB file</param>
        /// <param name="tableName">table name in the DB file</param>
        /// <param name="list">list to be filled</param>
        /// <returns>True-- the file loaded successfully.</returns>
        private bool FillCompListFromDB(string dbName, 
                                        string tableName, 
                                        out CompInfoList list)
        {
            list = new CompInfoList();

            DataTable table = GetTableFromDB(dbName, tableName);
            if (table == null)
            {
                return false;
            }

            foreach (DataRow row in table.Rows)
            {
                double? mw = null;
                // MW may be stored as double or float. Any other type, or DBNull, leaves MW null.
                if (row[C_PropKeyMW] is DBNull == false)
                {
                    if (row[C_PropKeyMW] is double)
                    {
                        mw = (double)row[C_PropKeyMW];
                    }
                    else if (row[C_PropKeyMW] is float)
                    {
                        mw = (float)row[C_PropKeyMW];
                    }
                }

                list.Add(new CompInfo()
                {
                    CommonName = row[C_PropKeyName] as string,
                    Formula = row[C_PropKeyFormula] as string,
                    Name = row[C_PropKeySearchName] as string,
                    MW = mw,
                });
            }

            return true;
        }

        /// <summary>
        /// Gets the data table from specified DB file and table name
        /// </summary>
        /// <param name="dbName">name of the DB file</param>
        /// <param name="tableName">table name</param>
        /// <returns>the table</returns>
        private DataTable GetTableFromDB(string dbName, string tableName)
        {
            string dbPath = string.Empty;

            // For a named file, a per-user copy in the customized folder is used. It is created
            // from the shipped file on first use and made writable.
            if (!string.IsNullOrEmpty(dbName))
            {
                string userDatabaseFolder = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
                if (userDatabaseFolder.Length > 0)
                {
                    dbPath = Path.Combine(userDatabaseFolder, dbName);
                    if (!File.Exists(dbPath))
                    {
                        File.Copy(GetDBPath(dbName), dbPath);
                        File.SetAttributes(dbPath, FileAttributes.Normal);
                    }
                }
                else
                {
                    dbPath = GetDBPath(dbName);
                }
            }

            // get the table from the file
            return DatabaseManager.DatabaseHelper2.Instance.GetOrderedDataTable(tableName, C_PropKeySearchName, dbPath);
        }

        /// <summary>
        /// Update the current component list according to the following parameters
        /// </summary>
        /// <param name="dataBankIndex">index of the data bank</param>
        /// <param name="searchByIndex">search by parameter</param>
        /// <param name="lookingForText">condition text</param>
        internal override void UpdateCurrentCompList(int dataBankIndex, int searchByIndex, string lookingForText)
        {
            // Empty or whitespace-only text lists the whole databank unfiltered.
            bool IsInputTextEmpty = lookingForText.Trim() == String.Empty;

            CurrentCompList.Clear();

            switch (dataBankIndex)
            {
                case 0 : // chemical database list
                    foreach (CompInfo item in _BJACDBList)
                    {
                        if (IsInputTextEmpty)
                        {
                            CurrentCompList.Add(item);
                        }
                        else
                        {
                            AddItemBySearchByIndex(searchByIndex, lookingForText, item);
                        }
                    }
                    break;

                case 1 : // PDA file list
                    foreach (CompInfo item in _UserDBList)
                    {
                        if (IsInputTextEmpty)
                        {
                            CurrentCompList.Add(item);
                        }
                        else
                        {
                            AddItemBySearchByIndex(searchByIndex, lookingForText, item);
                        }
                    }
                    break;

                case 2 : // Frequance database list
                    foreach (CompInfo item in _FreqDBList)
                    {
                        if (IsInputTextEmpty)
                        {
                            CurrentCompList.Add(item);
                        }
                        else
                        {
                            AddItemBySearchByIndex(searchByIndex, lookingForText, item);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the item which has the same property as the input text
        /// </summary>
        /// <param name="searchByIndex">search by column index</param>
        /// <param name="lookingForText">input text</param>
        /// <param name="item">component information</param>
        private void AddItemBySearchByIndex(int searchByIndex, string lookingForText, CompInfo item)
        {
            // Matching is a case-insensitive prefix match against the chosen column.
            lookingForText = lookingForText.ToUpper();

            switch (searchByIndex)
            {
                case 1: // Formula
                    if (item.Formula == null)
                    {
                        return;
                    }

                    if (item.Formula.ToUpper().StartsWith(lookingForText))
                    {
                        CurrentCompList.Add(item);
                    }
                    break;

                case 2: // MW
                    if (item.MW == null)
                    {
                        return;
                    }

                    // MW is compared as its default ToString() text, so "16" matches 16.04 as well
                    // as 160.2.
                    if (item.MW.ToString().StartsWith(lookingForText))
                    {
                        CurrentCompList.Add(item);
                    }
                    break;

                default: // CommonName
                    // The name search uses the SearchName column (Name), not CommonName.
                    if (item.Name.ToUpper().StartsWith(lookingForText))
                    {
                        CurrentCompList.Add(item);
                    }
                    break;
            }
        }
    }
}
