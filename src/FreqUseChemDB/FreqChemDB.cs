using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.SearchChemDB;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;
using BelneLia.EDR.Components.Configuration;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseChemDB
{
    /// <summary>
    /// This class is the model of the frequently used chemicals window.
    /// Its selected list is the frequent use list, filled from the chemical and user databanks.
    /// </summary>
    public class FreqChemDB : SearchChemDBModelBase
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="app">reference to the ATV application</param>
        public FreqChemDB(IATVApp app)
            : base(app)
        {
            // get the chemical database list
            InitBJCDBList();

            // get the frequent use list
            InitFreqDBList();

            // get the selected component list
            InitSelectedCompList();
        }

        /// <summary>
        /// Initializes the selected component list with the frequent use list.
        /// </summary>
        protected override void InitSelectedCompList()
        {
            _SelectedCompList.AddMultipleComponents(_FreqDBList);
        }

        /// <summary>
        /// Saves the selected list as the frequent use list.
        /// </summary>
        internal override void SaveChanges()
        {
            // The file InitFreqDBList read: the copy in the customized folder, else the shipped one.
            string userDatabaseFolder = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            string dbPath = userDatabaseFolder.Length > 0 ? Path.Combine(userDatabaseFolder, C_FreqDBFileName) : GetDBPath(C_FreqDBFileName);

            // As the frequent use materials: the old rows are deleted, then the list is inserted.
            DatabaseManager.DatabaseHelper2.Instance.PerformTransaction(new List<string>() { "DELETE FROM " + C_FreqTableName }, dbPath);
            DataTable table = DatabaseManager.DatabaseHelper2.Instance.GetDataTable("SELECT * FROM " + C_FreqTableName, C_FreqTableName, dbPath);
            foreach (CompInfo info in _SelectedCompList)
            {
                DataRow row = table.NewRow();
                row[C_PropKeyName] = info.CommonName;
                row[C_PropKeyFormula] = info.Formula;
                row[C_PropKeySearchName] = info.Name;
                row[C_PropKeyMW] = (object)info.MW ?? DBNull.Value;
                table.Rows.Add(row);
            }

            DatabaseManager.DatabaseHelper2.Instance.UpdateTableInDatabase(C_FreqTableName, dbPath, table, false);
        }
    }
}
