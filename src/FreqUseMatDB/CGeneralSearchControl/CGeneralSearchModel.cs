/*
 * Loads material records from one of several material databases into a list of name, number, type
 * and class entries, filtered by a stored type and class and by optional search text. The
 * constructor resolves the app, then ShowMe reads a stored four-number setting and fills the type
 * and class lookup lists, then SearchDatabase runs the first search. SearchDatabase picks a source
 * from CurrentDatabaseNo and hands the JIS, EN and year-specific ASME sources to GetJISItems,
 * GetENItems and GetASMEItems, which share its row filtering. Every path writes into
 * mMaterialDataItems, and UnloadControl saves the current numbers back in the order ShowMe reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ATVInterfacesVB;

using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Infrastructure.ErrorReporter;
using System.IO;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl
{

   /// <summary>
   /// Holds the search state, the two code-to-text lookup lists and the latest result list, which
   /// callers read through mMaterialDataItems after each search.
   /// </summary>
   public class CGeneralSearchModel
   {
      #region declare constants

      /// <summary>
      /// Column captions searched for in the tables read by GetASMEItems, GetJISItems and
      /// GetENItems.
      /// </summary>
      private readonly string DatabaseTable_BJACMatName = "BJACMatName";
      private readonly string DatabaseTable_BJACMatClass = "BJACMatClass";
      private readonly string DatabaseTable_BJACMatType = "BJACMatType";
      private readonly string DatabaseTable_BJACNo = "BJACNo";


      /// <summary>
      /// Column captions searched for in the table that SearchDatabase reads itself; name, class
      /// and type use different captions here than in the other readers.
      /// </summary>
      private readonly string DatabaseOriginTable_BJACMatName = "NameLong";
      private readonly string DatabaseOriginTable_BJACMatClass = "MatClass";
      private readonly string DatabaseOriginTable_BJACMatType = "MatType";
      private readonly string DatabaseOriginTable_BJACNo = "BJACNo";


      /// <summary>
      /// Scalar names on the resolved app, which ShowMe sets from the stored setting.
      /// </summary>
      readonly String C_SearchOption = "SearchOption";
      readonly String C_MatType = "MatType";
      readonly String C_MatClass = "MatClass";
      readonly String C_MatDatabase = "MatDatabase";
      readonly String C_UTILITIES = "UTILITIES";
      readonly String C_Settings = "Settings";


      readonly String C_SearchMaterialDB = "SearchMaterialDB";
      /// <summary>
      /// Default setting when none is stored: database 1, type -1, class -1, search option 1, in
      /// the order ShowMe splits them.
      /// </summary>
      readonly String C_NuberSeries = "1 -1 -1 1";
      readonly String C_SELECT_FROM = "SELECT * FROM";
      readonly String C_ORDER_BY_NameLong = "ORDER BY NameLong";

      readonly String C_NameLong = "NameLong";
      readonly String C_DAT_MDF_MaterialDBIndex_MDF = "DAT\\MDF\\MaterialDBIndex.MDF";
      readonly String C_DAT_MDF_MaterialDBIndex_MDL = "DAT\\MDF\\MaterialDBIndex_log.ldf";

      readonly String C_ASME = "ASME";
      readonly String C_CODAP = "CODAP";
      readonly String C_ADM = "ADM";
      readonly String C_User = "User";


      readonly String C_Material_Set1 = "Material_Set1";
      /// <summary>
      /// These start with a backslash because they are appended directly to the customized database
      /// folder path.
      /// </summary>
      readonly String C_MaterialDBIndex_MDF = "\\MaterialDBIndex.MDF";
      readonly String C_FrequentUseComponents_MDF = "\\FrequentUseComponents.MDF";
      readonly String C_MaterialDBIndex_MDL = "\\MaterialDBIndex_log.ldf";
      readonly String C_FrequentUseComponents_MDL = "\\FrequentUseComponents_log.ldf";
      /// <summary>
      /// Template files relative to mService.GetPath(), copied into the customized folder when its
      /// own copy is absent.
      /// </summary>
      readonly String C_DAT_MDB_FrequentUseComponents_MDF = "DAT\\MDF\\FrequentUseComponents.MDF";
      readonly String C_DAT_MDB_FrequentUseComponents_MDL = "DAT\\MDF\\FrequentUseComponents_log.ldf";

      readonly String C_DAT_PDA_ASME = "DAT\\PDA\\ASME";
      /// <summary>
      /// With C_WHERE_Part1 and C_WHERE_Part2 this forms a bracketed table name; year Y, SI units
      /// and division D give "SELECT * FROM [ASMEY Metric]  WHERE [LimitsVIIID]&gt;0 OR
      /// [BJACMatType]=151 ORDER BY BJACNo".
      /// </summary>
      readonly String C_SELECT_FROM_ASME = "SELECT * FROM [ASME";
      readonly String C_WHERE_Part1 = "  WHERE [LimitsVIII";
      readonly String C_WHERE_Part2 = "]>0 OR [BJACMatType]=151 ORDER BY BJACNo";
      readonly String C_SELECT_JIS = "SELECT * FROM JIS ORDER BY BJACNo";
      readonly String C_SELECT_EN = "SELECT * FROM EN ORDER BY BJACNo";
      #endregion

      #region Properties
      private readonly IATVService mService;
      internal IATVApp mApp;

      /// <summary>
      /// Code-to-text lookups filled once by ShowMe from the service lists; every reader turns row
      /// codes into display text through them.
      /// </summary>
      private readonly Dictionary<int, string> DatabaseTypeList;
      private readonly Dictionary<int, string> DatabaseClassList;
      /// <summary>
      /// Result of the latest search; created on first use and cleared, not replaced, on later
      /// searches.
      /// </summary>
      public MaterialDataItems mMaterialDataItems { get; private set; } = null;
      private int nYear;
      private string asmeDBType;
      /// <summary>
      /// Suffix added to table names, set again by each search from ASMEMatUnits before it is used.
      /// </summary>
      private string sMetric = string.Empty;
      /// <summary>
      /// The four numbers parsed by ShowMe and saved by UnloadControl; -1 for type or class means
      /// no filter on it.
      /// </summary>
      internal int CurrentDatabaseNo;

      internal int CurrentDatabaseTypeNo;
      internal int CurrentDatabaseClassNo;
      internal int CurrentSearchOption;
      #endregion

      #region Region fot GetItems

      readonly string CS_Settings = "Settings";
      readonly string CS_SearchMaterialDB = "SearchMaterialDB";
      /// <summary>
      /// When 1, ShowMe turns a stored "All" database choice into database 1.
      /// </summary>
      internal int mFunc = 1;

      #region GetASMEItems
      /// <summary>
      /// Reads the year-specific ASME table through the default connection, then keeps rows whose
      /// type and class pass the current filters and whose name matches findtext.
      /// </summary>
      private void GetASMEItems(string findtext = "", bool? Startwith = null)
      {
         List<string> lstColumnName = new List<string>();
         int nBJACMatName_Index = -1;
         int nBJACMatClass_Index = -1;
         int nBJACMatType_Index = -1;
         int nBJACNo_Index = -1;
         DataSet ds = null;
         // The year and the unit setting both go into the table name, so changing either reads a
         // different table.
         nYear = mService.ASMEMatYear;
         if (mService.ASMEMatUnits == 2) //SI Units
         {
            sMetric = " Metric";
         }
         else
         {
            sMetric = string.Empty;
         }

         // Year, suffix and division are joined into the command string as they stand.
         string sCmd = C_SELECT_FROM_ASME + nYear + sMetric + "]" + C_WHERE_Part1 + mService.GetMechDivision() + C_WHERE_Part2;

         //Retriving the database data
         ds = DatabaseManager.DatabaseHelper2.Instance.GetDataSet(sCmd, string.Empty);
         // When no table comes back, the method returns before mMaterialDataItems is touched, so
         // any earlier results are kept.
         if (ds == null || ds.Tables == null || ds.Tables.Count == 0)
         {
            return;
         }
         // Finds each needed column by trimmed caption; if a caption repeats, the last matching
         // column is used.
         for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
         {
            string str = ds.Tables[0].Columns[i].Caption;
            if (!string.IsNullOrEmpty(str))
            {
               str = str.Trim();

               lstColumnName.Add(str);

               if (str == DatabaseTable_BJACMatName)
               {
                  nBJACMatName_Index = i;
               }
               else if (str == DatabaseTable_BJACMatClass)
               {
                  nBJACMatClass_Index = i;
               }
               else if (str == DatabaseTable_BJACMatType)
               {
                  nBJACMatType_Index = i;
               }
               else if (str == DatabaseTable_BJACNo)
               {
                  nBJACNo_Index = i;
               }
            }

         }
         // Every one of the four columns must be present, or the method returns with the previous
         // results still in place.
         if (nBJACMatName_Index < 0 || nBJACMatClass_Index < 0 || nBJACMatType_Index < 0 || nBJACNo_Index < 0)
         {
            return;
         }
         if (mMaterialDataItems == null)
         {
            mMaterialDataItems = new MaterialDataItems();
         }
         else
         {
            mMaterialDataItems.Clear();
         }

         if (ds.Tables[0].Rows != null)
         {
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {

               MaterialDataItem oItem = new MaterialDataItem();
               DataRow oDataRow = ds.Tables[0].Rows[i];

               int BJACMatType = -100;
               int BJACMatClass = -100;
               string MaterialName = string.Empty;
               // A database null arrives as DBNull, whose ToString is empty, so such a name
               // becomes an empty string rather than skipping the row.
               if (oDataRow != null && oDataRow[nBJACMatName_Index] != null)
               {

                  MaterialName = oDataRow[nBJACMatName_Index].ToString();
                  // Names are cut at the first NUL character, so "abc\0def" becomes "abc".
                  int nNulIndex = MaterialName.IndexOf('\0');
                  if (nNulIndex >= 0)
                  {
                     MaterialName = MaterialName.Substring(0, nNulIndex);
                  }

                  try
                  {

                     // If the type parses and the class does not (for example "12" and ""), the
                     // exception is reported, the type stays 12 and the class stays -100.
                     BJACMatType = int.Parse(oDataRow[nBJACMatType_Index].ToString());
                     BJACMatClass = int.Parse(oDataRow[nBJACMatClass_Index].ToString());

                  }
                  catch (Exception ex)
                  {
                     ErrorReporter.ReportError(ex.Source, ErrorLevel.Critical, ex.Message);
                  }
                  // As in SearchDatabase, codes missing from the lookup lists (or left at -100) are
                  // mapped to -1 so the dictionary reads below find a key.
                  if (!DatabaseTypeList.ContainsKey(BJACMatType)) BJACMatType = -1;
                  if (!DatabaseClassList.ContainsKey(BJACMatClass)) BJACMatClass = -1;

                  bool bNotContinue = false;
                  // A filter of -1 lets every code through; with a type filter of 5, a row of type
                  // 7 is dropped.
                  if (CurrentDatabaseTypeNo != -1 && CurrentDatabaseTypeNo != BJACMatType)
                  {
                     bNotContinue = true;
                  }

                  if (CurrentDatabaseClassNo != -1 && CurrentDatabaseClassNo != BJACMatClass)
                  {
                     bNotContinue = true;
                  }

                  if (!bNotContinue)
                  {
                     oItem.MaterialName = MaterialName;
                     // A database null number becomes an empty string through DBNull.ToString.
                     if (oDataRow[nBJACNo_Index] != null)
                     {
                        oItem.MaterialNo = oDataRow[nBJACNo_Index].ToString();
                     }
                     else
                     {
                        oItem.MaterialNo = string.Empty;
                     }
                     oItem.MaterialType = DatabaseTypeList[BJACMatType];
                     oItem.MaterialClass = DatabaseClassList[BJACMatClass];
                     // Only the stored name is lowered before the match, so findtext must already
                     // be lower case to match; a non-empty findtext also needs Startwith to have a
                     // value, because reading Value on a null bool? throws.
                     if (string.IsNullOrEmpty(findtext))
                     {
                        mMaterialDataItems.Add(oItem);
                     }
                     else
                     {
                        if (Startwith.Value)
                        {
                           if (oItem.MaterialName.Trim().ToLower().StartsWith(findtext))
                           {
                              mMaterialDataItems.Add(oItem);
                           }
                        }
                        else
                        {
                           if ((oItem.MaterialName.Trim().ToLower().Contains(findtext)))
                           {
                              mMaterialDataItems.Add(oItem);
                           }
                        }
                     }
                  }


               }



            }
         }
      }

      #endregion

      #region GetJISItems
      /// <summary>
      /// Same flow as GetASMEItems for the JIS table, read through the default connection with a
      /// fixed query ordered by number.
      /// </summary>
      private void GetJISItems(string findtext = "", bool? Startwith = null)
      {

         DataSet ds = null;
         int nBJACMatName_Index = -1;
         int nBJACMatClass_Index = -1;
         int nBJACMatType_Index = -1;
         int nBJACNo_Index = -1;
         // Passes an empty connection argument, the same way the ASME and EN readers do.
         ds = DatabaseManager.DatabaseHelper2.Instance.GetDataSet(C_SELECT_JIS, string.Empty);
         if (ds == null || ds.Tables == null || ds.Tables.Count == 0)
         {
            return;
         }
         for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
         {
            string str = ds.Tables[0].Columns[i].Caption;
            if (!string.IsNullOrEmpty(str))
            {
               str = str.Trim();

               if (str == DatabaseTable_BJACMatName)
               {
                  nBJACMatName_Index = i;
               }
               else if (str == DatabaseTable_BJACMatClass)
               {
                  nBJACMatClass_Index = i;
               }
               else if (str == DatabaseTable_BJACMatType)
               {
                  nBJACMatType_Index = i;
               }
               else if (str == DatabaseTable_BJACNo)
               {
                  nBJACNo_Index = i;
               }
            }

         }
         if (nBJACMatName_Index < 0 || nBJACMatClass_Index < 0 || nBJACMatType_Index < 0 || nBJACNo_Index < 0)
         {
            return;
         }
         if (mMaterialDataItems == null)
         {
            mMaterialDataItems = new MaterialDataItems();
         }
         else
         {
            mMaterialDataItems.Clear();
         }
         if (ds.Tables[0].Rows != null)
         {
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {

               MaterialDataItem oItem = new MaterialDataItem();
               DataRow oDataRow = ds.Tables[0].Rows[i];

               int BJACMatType = -100;
               int BJACMatClass = -100;
               string MaterialName = string.Empty;
               // Unlike the ASME and EN readers, a row is only skipped here when the row itself is
               // null, not when its name cell is null.
               if (oDataRow != null)
               {
                  if (oDataRow[nBJACMatName_Index] != null)
                  {
                     MaterialName = oDataRow[nBJACMatName_Index].ToString();
                  }
                  else
                  {
                     MaterialName = string.Empty;
                  }


                  int nNulIndex = MaterialName.IndexOf('\0');
                  if (nNulIndex >= 0)
                  {
                     MaterialName = MaterialName.Substring(0, nNulIndex);
                  }

                  try
                  {

                     BJACMatType = int.Parse(oDataRow[nBJACMatType_Index].ToString());
                     BJACMatClass = int.Parse(oDataRow[nBJACMatClass_Index].ToString());

                  }
                  catch (Exception ex)
                  {
                     ErrorReporter.ReportError(ex.Source, ErrorLevel.Critical, ex.Message);
                  }
                  // As in SearchDatabase, codes missing from the lookup lists (or left at -100) are
                  // mapped to -1 so the dictionary reads below find a key.
                  if (!DatabaseTypeList.ContainsKey(BJACMatType)) BJACMatType = -1;
                  if (!DatabaseClassList.ContainsKey(BJACMatClass)) BJACMatClass = -1;

                  bool bNotContinue = false;
                  if (CurrentDatabaseTypeNo != -1 && CurrentDatabaseTypeNo != BJACMatType)
                  {
                     bNotContinue = true;
                  }

                  if (CurrentDatabaseClassNo != -1 && CurrentDatabaseClassNo != BJACMatClass)
                  {
                     bNotContinue = true;
                  }

                  if (!bNotContinue)
                  {
                     oItem.MaterialName = MaterialName;
                     if (oDataRow[nBJACNo_Index] != null)
                     {
                        oItem.MaterialNo = oDataRow[nBJACNo_Index].ToString();
                     }
                     else
                     {
                        oItem.MaterialNo = string.Empty;
                     }

                     oItem.MaterialType = DatabaseTypeList[BJACMatType];
                     oItem.MaterialClass = DatabaseClassList[BJACMatClass];
                     if (string.IsNullOrEmpty(findtext))
                     {
                        mMaterialDataItems.Add(oItem);
                     }
                     else
                     {
                        if (Startwith.Value)
                        {
                           if (oItem.MaterialName.Trim().ToLower().StartsWith(findtext))
                           {
                              mMaterialDataItems.Add(oItem);
                           }
                        }
                        else
                        {
                           if ((oItem.MaterialName.Trim().ToLower().Contains(findtext)))
                           {
                              mMaterialDataItems.Add(oItem);
                           }
                        }
                     }
                  }

               }
            }
         }
      }
      #endregion
      #endregion

      #region  Constructor

      /// <summary>
      /// Order matters: ShowMe must fill the current numbers and the lookup lists before
      /// SearchDatabase uses them.
      /// </summary>
      public CGeneralSearchModel(IATVApp pApp, int nFunc)
      {
         mApp = pApp;
         // If the service is not an IATVService, mService is null and the passed-in app is kept.
         mService = pApp.ATVService as IATVService;

         mFunc = nFunc;
         if (mService != null)
         {
            // The utilities app replaces the passed-in app; its scalars and language are used from
            // here on.
            mApp = mService.GetAppByName(C_UTILITIES);

         }

         // Without an app the lookup lists stay null and no search runs.
         if (mApp == null)
         {
            return;
         }


         DatabaseTypeList = new Dictionary<int, string>();
         DatabaseClassList = new Dictionary<int, string>();
         ShowMe();
         SearchDatabase();

      }



      /// <summary>
      /// Reads the stored setting, forces database 1 in place of "All" when mFunc is 1, mirrors the
      /// four values into the app scalars and loads the lookup lists.
      /// </summary>
      private void ShowMe()
      {

         string strNumberString = string.Empty;
         CRegAid myRegAid = new CRegAid();
         // Falls back to the default series when nothing is stored or the stored text is empty.
         strNumberString = myRegAid.GetBjacString(C_Settings, C_SearchMaterialDB);
         if (string.IsNullOrEmpty(strNumberString))
         {
            strNumberString = C_NuberSeries;
         }
         // Split on single spaces into four fields; "1 -1 -1 1" gives database 1, type -1, class
         // -1, search option 1, and each field goes through int.Parse.
         string[] strArr = strNumberString.Split(' ');
         string strCurrentDatabaseNo = strArr[0];

         CurrentDatabaseNo = int.Parse(strCurrentDatabaseNo);

         // The replacement 1 is set both as text and as a number, so the scalar and the field
         // agree.
         if (CurrentDatabaseNo == (int)FreqUseMatDB.CGeneralSearchControl.DatabaseNo.All && mFunc == 1)
         {
            strCurrentDatabaseNo = "1";
            CurrentDatabaseNo = 1;
         }
         string strCurrentDatabaseTypeNo = strArr[1];
         CurrentDatabaseTypeNo = int.Parse(strCurrentDatabaseTypeNo);

         string strCurrentDatabaseClassNo = strArr[2];
         CurrentDatabaseClassNo = int.Parse(strCurrentDatabaseClassNo);
         string strCurrentSearchOption = strArr[3];
         CurrentSearchOption = int.Parse(strCurrentSearchOption);



         // The scalars receive the text fields, so they hold exactly what was parsed.
         mApp.Scalars[C_SearchOption].SetField(strCurrentSearchOption);
         mApp.Scalars[C_MatType].SetField(strCurrentDatabaseTypeNo);
         mApp.Scalars[C_MatClass].SetField(strCurrentDatabaseClassNo);
         mApp.Scalars[C_MatDatabase].SetField(strCurrentDatabaseNo);

         // Both lists are read in the app's language, so the type and class text in results
         // follows it.
         IATVList DBClass = mService.GetList(C_MatClass, mApp.Language);
         IATVList DBType = mService.GetList(C_MatType, mApp.Language);


         for (int i = 0; i < DBClass.Count; i++)
         {
            // Dictionary.Add throws ArgumentException on a repeated key, so each key in the
            // service list is taken once.
            DatabaseClassList.Add(DBClass.get_Items(i).Key, DBClass.get_Items(i).Item);
         }

         for (int i = 0; i < DBType.Count; i++)
         {
            DatabaseTypeList.Add(DBType.get_Items(i).Key, DBType.get_Items(i).Item);
         }
      }

      #endregion

      #region UnloadView

      /// <summary>
      /// Saves the four current numbers as one space-separated string under the same names ShowMe
      /// reads; database 2, type -1, class 3, option 1 is saved as "2 -1 3 1".
      /// </summary>
      public void UnloadControl()
      {

         string OutString = CurrentDatabaseNo.ToString();

         OutString += " " + CurrentDatabaseTypeNo;
         OutString += " " + CurrentDatabaseClassNo;
         OutString += " " + CurrentSearchOption;

         CRegAid myRegAid = new CRegAid();
         // The CS_ names hold the same text as the C_ names ShowMe reads with, so the saved value
         // is found next time.
         myRegAid.SetBjacString(CS_Settings, CS_SearchMaterialDB, OutString);


      }

      #endregion

      #region Search logic
      /// <summary>
      /// Reads the Current Database Material Details based on the Current options from the database  
      /// </summary>
      internal void SearchDatabase(string text = "", bool? startwith = null)
      {
         // The query holds a table name, not SQL: GetOrderedDataTable receives it with the Metric
         // suffix and the NameLong column to order by.
         string strQuery = string.Empty;
         string strConnectionString = string.Empty;
         string dbpath = string.Empty;
         DataTable dt = null;

         //Declareing set of index values for the ASME type of database
         int BJACMatName_Index = -1;
         int BJACMatClass_Index = -1;
         int BJACMatType_Index = -1;
         int BJACNo_Index = -1;

         //Reseting the mMaterialDataItems
         if (mMaterialDataItems == null)
         {
            // Clearing before the switch means every early return below leaves an empty list, not
            // the previous results.
            mMaterialDataItems = new MaterialDataItems();
         }
         else
         {
            mMaterialDataItems.Clear();
         }

         switch (CurrentDatabaseNo)
         {
            case (int)DatabaseNo.ASME: //ASME Data Base
               // A year of 0 selects the plain ASME table in the shared index database; any other
               // year reads the year-specific table.
               if (mService.ASMEMatYear == 0)
               {
                  strQuery = C_ASME;
               }
               else
               {
                  // The helper clears and fills mMaterialDataItems itself, so this method returns
                  // at once.
                  GetASMEItems(text, startwith);
                  return;
               }
               break;
            case (int)DatabaseNo.CODAP://CODAP Data Base
               strQuery = C_CODAP;
               break;
            case (int)DatabaseNo.ADM://AD Data Base
               strQuery = C_ADM;
               break;
            case (int)DatabaseNo.JIS://JIS Data Base
               GetJISItems(text, startwith);
               return;
            case (int)DatabaseNo.EN://EN Data Base
               GetENItems(text, startwith);
               return;
            case (int)DatabaseNo.User://Custom Database
               // The user database lives in the customized folder as its own copy of the index
               // database.
               dbpath = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + C_MaterialDBIndex_MDF;
               if (!File.Exists(dbpath))//JIRA-7343: Added Exists() check
               {
                  // The data file and its log are copied as a pair from the install path; this
                  // copy has no overwrite flag.
                  File.Copy(mService.GetPath() + C_DAT_MDF_MaterialDBIndex_MDF, dbpath);
                  File.Copy(mService.GetPath() + C_DAT_MDF_MaterialDBIndex_MDL, ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + C_MaterialDBIndex_MDL);
                  // Attributes are set to Normal so the copied files can be opened for writing.
                  File.SetAttributes(dbpath, FileAttributes.Normal);
                  File.SetAttributes(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + C_MaterialDBIndex_MDL, FileAttributes.Normal);
               }
               // Checked again so a copy that did not produce the file ends the search quietly.
               if (!File.Exists(dbpath))//JIRA-7343: Added Exists() check
               {
                  return;
               }
               // The file path itself is passed as the connection argument to the database helper.
               strConnectionString = dbpath;
               strQuery = C_User;
               break;
            case (int)DatabaseNo.CustomizedSet1:
               dbpath = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + C_FrequentUseComponents_MDF;
               if (!File.Exists(dbpath))
               {//JIRA-7343: Added Exists() check
                  File.Copy(mService.GetPath() + C_DAT_MDB_FrequentUseComponents_MDF, dbpath);
                  // Unlike the data file, the log copy overwrites any log already in the folder.
                  File.Copy(mService.GetPath() + C_DAT_MDB_FrequentUseComponents_MDL, ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + C_FrequentUseComponents_MDL, true);
                  File.SetAttributes(dbpath, FileAttributes.Normal);
                  File.SetAttributes(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder + C_FrequentUseComponents_MDL, FileAttributes.Normal);
               }

               if (!File.Exists(dbpath))
               {//JIRA-7343: Added Exists() check
                  return;
               }
               strConnectionString = dbpath;
               strQuery = C_Material_Set1;
               break;
            default:
               return;
         }

         // The suffix applies to every table name here, so "CODAP" becomes "CODAP Metric" under SI
         // units.
         if (mService.ASMEMatUnits == 2) //SI Units
         {
            sMetric = " Metric";
         }
         else
         {
            sMetric = string.Empty;
         }

         // Applies to database numbers from ASME through ADM in the enum's numeric order; those
         // use the shared index database under the install path unless a path was set above.
         if ((int)DatabaseNo.ASME <= CurrentDatabaseNo && CurrentDatabaseNo <= (int)DatabaseNo.ADM)
         {
            if (string.IsNullOrEmpty(strConnectionString))
            {
               // Only the ASME, CODAP and ADM cases reach here without a path, so they fall back
               // to the index file under the install folder.
               strConnectionString = mService.GetPath() + C_DAT_MDF_MaterialDBIndex_MDF;
            }
            if (!File.Exists(strConnectionString))
            {
               return;
            }
            dbpath = strConnectionString;
         }

         // Guards the cases outside the range above that set no path.
         if (string.IsNullOrEmpty(strConnectionString))
         {
            return;
         }

         // Returns the named table from the file at strConnectionString, ordered by NameLong.
         dt = DatabaseManager.DatabaseHelper2.Instance.GetOrderedDataTable(strQuery + sMetric, C_NameLong, strConnectionString);

         if (dt == null)
         {
            return;
         }
         if (dt.Columns != null)
         {
            for (int i = 0; i < dt.Columns.Count; i++)
            {
               // Captions are trimmed before comparing, so padded captions still match.
               string str = dt.Columns[i].Caption;

               if (!string.IsNullOrEmpty(str))
               {
                  if (str.Trim() == DatabaseOriginTable_BJACMatName)
                  {
                     BJACMatName_Index = i;
                  }
                  else if (str.Trim() == DatabaseOriginTable_BJACMatClass)
                  {
                     BJACMatClass_Index = i;
                  }
                  else if (str.Trim() == DatabaseOriginTable_BJACMatType)
                  {
                     BJACMatType_Index = i;
                  }
                  else if (str.Trim() == DatabaseOriginTable_BJACNo)
                  {
                     BJACNo_Index = i;
                  }
               }
            }
         }

         // All four columns are needed; if any is missing the list stays empty because of the
         // clear made earlier.
         if (BJACMatName_Index < 0 || BJACMatClass_Index < 0 || BJACMatType_Index < 0 || BJACNo_Index < 0)
         {
            return;
         }


         if (mMaterialDataItems == null)
         {
            mMaterialDataItems = new MaterialDataItems();
         }
         else
         {
            mMaterialDataItems.Clear();
         }
         // Each row is kept only if its name cell is non-null and its type and class pass the
         // current filters.
         if (dt.Rows != null)
         {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
               MaterialDataItem oItem = new MaterialDataItem();
               DataRow oDataRow = dt.Rows[i];
               if (oDataRow != null)
               {
                  string MaterialName = string.Empty;
                  int nNulIndex = -1;
                  int BJACMatType = -100;
                  int BJACMatClass = -100;
                  // The type and class are only read inside this branch, so a row with a null name
                  // cell adds nothing.
                  if (oDataRow[BJACMatName_Index] != null)
                  {
                     MaterialName = oDataRow[BJACMatName_Index].ToString();
                     nNulIndex = MaterialName.IndexOf('\0');
                     if (nNulIndex >= 0)
                     {
                        MaterialName = MaterialName.Substring(0, nNulIndex);
                     }
                     if (oDataRow[BJACMatType_Index] != null)
                     {
                        // TryParse is used here, so a bad code becomes -1 without an error report,
                        // unlike the other three readers.
                        BJACMatType = int.TryParse(oDataRow[BJACMatType_Index].ToString(), out int nType) ? nType : -1;
                        // Codes missing from the lookup lists are mapped to -1 so the dictionary
                        // reads below find a key; an empty (null) or non-numeric code is -1 too.
                        if (!DatabaseTypeList.ContainsKey(BJACMatType))
                        {
                           BJACMatType = -1;
                        }
                     }
                     if (oDataRow[BJACMatClass_Index] != null)
                     {
                        BJACMatClass = int.TryParse(oDataRow[BJACMatClass_Index].ToString(), out int nClass) ? nClass : -1;
                        if (!DatabaseClassList.ContainsKey(BJACMatClass))
                        {
                           BJACMatClass = -1;
                        }

                     }


                     bool bNotContinue = false;
                     // A filter of -1 lets any code through; with class filter 3, a row whose
                     // class mapped to -1 is dropped.
                     if (CurrentDatabaseTypeNo != -1 && CurrentDatabaseTypeNo != BJACMatType)
                     {
                        bNotContinue = true;
                     }

                     if (CurrentDatabaseClassNo != -1 && CurrentDatabaseClassNo != BJACMatClass)
                     {
                        bNotContinue = true;
                     }

                     if (!bNotContinue)
                     {
                        oItem.MaterialName = MaterialName;
                        if (oDataRow[BJACNo_Index] != null)
                        {
                           oItem.MaterialNo = oDataRow[BJACNo_Index].ToString();
                        }
                        else
                        {
                           oItem.MaterialNo = string.Empty;
                        }

                        oItem.MaterialType = DatabaseTypeList[BJACMatType];
                        oItem.MaterialClass = DatabaseClassList[BJACMatClass];


                        // An empty search text keeps every filtered row; otherwise the trimmed,
                        // lowered name must start with or contain the text as given.
                        if (string.IsNullOrEmpty(text))
                        {
                           mMaterialDataItems.Add(oItem);
                        }
                        else
                        {
                           if (startwith.Value)
                           {
                              if (oItem.MaterialName.Trim().ToLower().StartsWith(text))
                              {
                                 mMaterialDataItems.Add(oItem);
                              }
                           }
                           else
                           {
                              if ((oItem.MaterialName.Trim().ToLower().Contains(text)))
                              {
                                 mMaterialDataItems.Add(oItem);
                              }
                           }
                        }
                     }

                  }


               }
            }
         }
      }
      #endregion

      #region GetENItems
      /// <summary>
      /// Same flow as GetJISItems for the EN table, except that the row loop does not check Rows
      /// for null and a row with a null name cell is skipped.
      /// </summary>
      private void GetENItems(string findtext = "", bool? Startwith = null)
      {

         DataSet ds = null;
         int BJACMatName_Index = -1;
         int BJACMatClass_Index = -1;
         int BJACMatType_Index = -1;
         int BJACNo_Index = -1;
         // Fixed query, ordered by number, through the default connection.
         ds = DatabaseManager.DatabaseHelper2.Instance.GetDataSet(C_SELECT_EN, string.Empty);
         if (ds == null || ds.Tables == null || ds.Tables.Count == 0)
         {
            return;
         }
         for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
         {
            string str = ds.Tables[0].Columns[i].Caption;
            if (!string.IsNullOrEmpty(str))
            {
               str = str.Trim();

               if (str == DatabaseTable_BJACMatName)
               {
                  BJACMatName_Index = i;
               }
               else if (str == DatabaseTable_BJACMatClass)
               {
                  BJACMatClass_Index = i;
               }
               else if (str == DatabaseTable_BJACMatType)
               {
                  BJACMatType_Index = i;
               }
               else if (str == DatabaseTable_BJACNo)
               {
                  BJACNo_Index = i;
               }
            }
         }
         if (BJACMatName_Index < 0 || BJACMatClass_Index < 0 || BJACMatType_Index < 0 || BJACNo_Index < 0)
         {
            return;
         }
         if (mMaterialDataItems == null)
         {
            mMaterialDataItems = new MaterialDataItems();
         }
         else
         {
            mMaterialDataItems.Clear();
         }
         // Rows are read straight from the first table.
         for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
         {

            MaterialDataItem oItem = new MaterialDataItem();

            DataRow oDataRow = ds.Tables[0].Rows[i];

            int BJACMatType = -100;
            int BJACMatClass = -100;
            string MaterialName = string.Empty;
            // Both the row and its name cell must be non-null for the row to be considered.
            if (oDataRow != null && oDataRow[BJACMatName_Index] != null)
            {

               MaterialName = oDataRow[BJACMatName_Index].ToString();
               int nNulIndex = MaterialName.IndexOf('\0');
               if (nNulIndex >= 0)
               {
                  MaterialName = MaterialName.Substring(0, nNulIndex);
               }

               try
               {

                  // A failed parse is reported and leaves any code not yet parsed at -100, which
                  // the lookup check then turns into -1.
                  BJACMatType = int.Parse(oDataRow[BJACMatType_Index].ToString());
                  BJACMatClass = int.Parse(oDataRow[BJACMatClass_Index].ToString());

               }
               catch (Exception ex)
               {
                  ErrorReporter.ReportError(ex.Source, ErrorLevel.Critical, ex.Message);
               }
               // As in SearchDatabase, codes missing from the lookup lists (or left at -100) are
               // mapped to -1 so the dictionary reads below find a key.
               if (!DatabaseTypeList.ContainsKey(BJACMatType)) BJACMatType = -1;
               if (!DatabaseClassList.ContainsKey(BJACMatClass)) BJACMatClass = -1;

               bool bNotContinue = false;
               if (CurrentDatabaseTypeNo != -1 && CurrentDatabaseTypeNo != BJACMatType)
               {
                  bNotContinue = true;
               }

               if (CurrentDatabaseClassNo != -1 && CurrentDatabaseClassNo != BJACMatClass)
               {
                  bNotContinue = true;
               }

               // Rows that fail either filter are dropped without being reported.
               if (!bNotContinue)
               {
                  oItem.MaterialName = MaterialName;
                  if (oDataRow[BJACNo_Index] != null)
                  {
                     oItem.MaterialNo = oDataRow[BJACNo_Index].ToString();
                  }
                  else
                  {
                     oItem.MaterialNo = string.Empty;
                  }
                  oItem.MaterialType = DatabaseTypeList[BJACMatType];
                  oItem.MaterialClass = DatabaseClassList[BJACMatClass];
                  if (string.IsNullOrEmpty(findtext))
                  {
                     mMaterialDataItems.Add(oItem);
                  }
                  else
                  {
                     if (Startwith.Value)
                     {
                        if (oItem.MaterialName.Trim().ToLower().StartsWith(findtext))
                        {
                           mMaterialDataItems.Add(oItem);
                        }
                     }
                     else
                     {
                        if ((oItem.MaterialName.Trim().ToLower().Contains(findtext)))
                        {
                           mMaterialDataItems.Add(oItem);
                        }
                     }
                  }
               }
            }
         }
      }
      #endregion
   }
}
