/*
 * Edits three chemical component databanks. Each databank is a binary file of fixed-data records,
 * a binary file of linked equation records and a fixed-column text index. All edits go to temp
 * copies, and Update copies those back. The constructor copies any missing DAT\PDA files into the
 * customized database folder, makes fresh temp copies and builds the component list. Each
 * selection then saves the shown record if it is dirty and loads the next one. The load and save
 * paths share _mCrntCompData, _mCrntRec, _mCrntProp and _mCrntUom, so a record must be saved while
 * _mCrntRec and _mCrntUom still describe it.
 */
namespace BelneLia.EDR.Components.UtilityForms.ChemDBMaintenance
{
    #region Using directives

    using BelneLia.EDR.Components.UtilityForms.Base;
    using BelneLia.EDR.Components.Configuration;
    using BelneLia.EDR.Infrastructure.BasicDataTypes;
    using BelneLia.EDR.Infrastructure.CommonViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.VisualBasic;
    using ATVInterfacesVB;
    using DatabaseManager;
    #endregion

    public class ChemDBMaintenanceViewModel : Base.NotifiableBase
    {
        #region Declaration

        /// <summary>
        /// These are the four keys of _CmbSearchBySourceDic. _c_Name, _c_Formula and _c_Synonym are
        /// also column names of the index tables read in GetBjacDatabank.
        /// </summary>
        const string _c_Name = "Name";
        const string _c_Formula = "Formula";
        const string _c_ID = "ID";
        const string _c_Synonym = "Synonym";

        private IATVService _atvServer;
        /// <summary>
        /// Holds the named arrays and scalars that the three grids display. Every value moves
        /// between _mCrntCompData and the grids through these arrays, by AssignValue and AssignEq
        /// in one direction and PutValue and PutEq in the other.
        /// </summary>
        private IATVApp _utiltiesApp;

        /// <summary>
        /// Maps a property number from 1 to 13 to the quantity index that mBjUom is given for that
        /// property's unit. An entry of 0 makes ConvertEq leave that property's equations
        /// unconverted.
        /// </summary>
        private readonly Dictionary<int, int> _mVarUom = new Dictionary<int, int>();
        private Dictionary<int, bool> _mAccess = new Dictionary<int, bool> { { 0, false }, { 1, false }, { 2, false } };
        /// <summary>
        /// Holds one flag per databank, at the databank number minus one, set through
        /// SetDataChange. CmbDatabankSelectedChanged reads slot 2 to decide whether the user index
        /// must be written before switching.
        /// </summary>
        private Dictionary<int, bool> _mChanged = new Dictionary<int, bool> { { 0, false }, { 1, false }, { 2, false } };
        /// <summary>
        /// CmbDatabankSelectedChanged reads this by combo index, and SetDataChange reads it by
        /// databank number minus one. A true flag disables the grids and makes SetDataChange show a
        /// read-only warning.
        /// </summary>
        private Dictionary<int, bool> _mFileReadOnly = new Dictionary<int, bool> { { 0, false }, { 1, false }, { 2, false } };
        /// <summary>
        /// Holds the 1-based record number of the shown component in the fixed-data file, taken
        /// from its EntryInfo. 0 means no record is loaded, and SaveCurrentData and
        /// CmbDatabankSelectedChanged then skip their work.
        /// </summary>
        private int _mCrntRec;
        private int _mCrntDatabank;
        /// <summary>
        /// Holds the equation record count as last read from file, plus every number handed out
        /// since. PutEq and ReAssignEntry give each new equation the number one past it, so it must
        /// be reset whenever the equation file is re-read.
        /// </summary>
        private long _mNumOfEqRecs;
        /// <summary>
        /// Holds the property number, from 1 to 13, whose equations the varying grid shows. The
        /// EqData slot for it is this number minus one, and the _mVarUom key is the number itself.
        /// </summary>
        private int _mCrntProp;
        /// <summary>
        /// Holds the display unit system the loaded record was converted into. ConvertEq uses it in
        /// both directions, so FillData updates it only after the previous record has been saved.
        /// </summary>
        private int _mCrntUom;

        /// <summary>
        /// Is put into _mCrntCompData when the databank changes. GetOneRecord writes equations into
        /// the existing slots of whatever object _mCrntCompData holds, so this instance is filled
        /// in place.
        /// </summary>
        private readonly tagCompData _mDummyCompData = new ChemDBMaintenanceViewModel.tagCompData();
        private tagCompData _mCrntCompData = new ChemDBMaintenanceViewModel.tagCompData();
        /// <summary>
        /// Holds a copied component in database units with every entry link cleared. CopyExcecute
        /// fills it, and PasteExcecute copies from it.
        /// </summary>
        private tagCompData _mCopyBuff = new ChemDBMaintenanceViewModel.tagCompData();

        private string _mFixName = string.Empty;
        private string _mVarName;
        private bool _mbUserInput;
        private bool _mHasCopy;
        /// <summary>
        /// When set, this makes the next SaveOneRecord re-read both binary files, because a paste
        /// hands out new equation record numbers.
        /// </summary>
        private bool _mHasPasted;
        /// <summary>
        /// Holds the largest number found after the first character of any user component ID.
        /// AddNewComponent uses the next number both for the new ID and for its record number in
        /// the fixed-data file.
        /// </summary>
        private long _mUserMaxID;
        /// <summary>
        /// The path fields without Temp point into the customized database folder. The Temp fields
        /// point to same-named copies under the server's temp path, and every read and write while
        /// editing uses the Temp copies.
        /// </summary>
        private string UserPath;
        private string BjacPath;
        private string StandardPath;
        private string UserEQPath;
        private string BjacEQPath;
        private string StandardEQPath;
        private string UserIDPath;
        private string UserTempPath;
        private string BjacTempPath;
        private string StandardTempPath;
        private string UserEQTempPath;
        private string BjacEQTempPath;
        private string StandardEQTempPath;
        private string UserIDTempPath;
        private string _SearchText = string.Empty;
        private string _LblUomText = string.Empty;
        private int _CmbSearchBySelectedIndex = 0;
        private readonly Dictionary<string, string> _CmbSearchBySourceDic = new Dictionary<string, string>();
        /// <summary>
        /// This list is built from _CmbSearchBySourceDic on its first read. Entries added to the
        /// dictionary after that never appear in it.
        /// </summary>
        private ObservableCollection<string> _CmbSearchBySource = null;
        private int _CmbDatabankSelectedIndex;
        private readonly ObservableCollection<string> _CmbDatabankSource = new ObservableCollection<string>();
        /// <summary>
        /// Holds the combo index, which is not the property number.
        /// acmbVaryProperty_SelectionChanged maps the index to a number with property 8 skipped.
        /// </summary>
        public int AcmbVaryPropertySelectedIndex { get; set; }

        private readonly ObservableCollection<string> _AcmbVaryPropertySource = new ObservableCollection<string>();
        private int _UomQuantitySelectedIndex;
        private System.Collections.ObjectModel.ObservableCollection<string> _UomQuantityCollection = new System.Collections.ObjectModel.ObservableCollection<string>();
        private System.Windows.Visibility _UomQuantityVisibility;
        private ComponentInfo _LvwListSelectedItem;
        private System.Collections.ObjectModel.ObservableCollection<ComponentInfo> _LvwListSource = new System.Collections.ObjectModel.ObservableCollection<ComponentInfo>();
        public EDRGridViewModel GrdIDSVM { get; private set; }
        public EDRGridViewModel GrdFixVM { get; private set; }
        public EDRGridViewModel GrdVaryVM { get; private set; }
        /// <summary>
        /// Holds every record of the current fixed-data temp file in file order, so record number n
        /// is element n - 1. GetOneRecord hands out these objects themselves, so editing the shown
        /// FixData also changes the list entry.
        /// </summary>
        private readonly List<tagFixData> _AllFixData = new List<tagFixData>();
        /// <summary>
        /// Holds every equation record of the current temp file. Entry and NextEntry values are
        /// 1-based positions in this list, and the list is replaced whole by ReadEqData.
        /// </summary>
        private List<tagOneEqData> _AllEqData = new List<tagOneEqData>();
        /// <summary>
        /// These tables hold the BJAC and standard index rows. InitBJACChemDBIndexTable loads them
        /// once, and GetBjacDatabank builds the list from them.
        /// </summary>
        DataTable _BJACChemDBIndexTable_BJac = null;
        DataTable _BJACChemDBIndexTable_STD = null;
        private bool _AddEnabled;
        private RelayCommand _AddCommand;
        private bool _CopyEnabled;
        private RelayCommand _CopyCommand;
        private bool _PasteEnabled;
        private RelayCommand _PasteCommand;
        /// <summary>
        /// This is the only flag CanPasteExcecute reads besides the databank. It is set after the
        /// first copy and never cleared.
        /// </summary>
        private bool _canPaste = false;
        private bool _DeleteEnabled;
        private RelayCommand _DeleteCommand;
        private bool _UpdateEnabled;
        private RelayCommand _UpdateCommand;
        private RelayCommand _CloseCommand;
        /// <summary>
        /// Guards CloseExcecute against running a second time once closing has started. It is reset
        /// when the user cancels.
        /// </summary>
        private bool _hasClosed = false;
        /// <summary>
        /// Set to true once closing goes ahead, whether the changes were saved, dropped or there
        /// were none.
        /// </summary>
        public bool Close = false;
        private RelayCommand _CurveFittingCommand;
        private RelayCommand _HelpEquationCommand;

        #endregion

        #region Events

        public delegate void CloseFormEventHandler();
        public event CloseFormEventHandler CloseFormEvent;

        #endregion

        #region Properties

        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                _SearchText = value;
                Notify("SearchText");
            }
        }

        public string LblUomText
        {
            get { return _LblUomText; }
            set
            {
                _LblUomText = value;
                Notify("LblUomText");
            }
        }

        public int CmbSearchBySelectedIndex
        {
            get { return _CmbSearchBySelectedIndex; }
            set
            {
                _CmbSearchBySelectedIndex = value;
                // Changing the search key re-sorts the list in place and selects its first item.
                SearchByChanged();
                Notify("CmbSearchBySelectedIndex");
            }
        }

        public ObservableCollection<string> CmbSearchBySource
        {
            get
            {
                if (_CmbSearchBySource == null)
                {
                    _CmbSearchBySource = new ObservableCollection<string>();
                    foreach (KeyValuePair<string, string> item in _CmbSearchBySourceDic)
                        _CmbSearchBySource.Add(item.Value);
                }
                return _CmbSearchBySource;
            }
        }

        public int CmbDatabankSelectedIndex
        {
            get { return _CmbDatabankSelectedIndex; }
            set
            {
                // The wait cursor covers the whole databank reload, which reads an index and both
                // binary files.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                _CmbDatabankSelectedIndex = value;
                // Clearing this disables Delete until the view reports list focus again, since
                // CanDeleteExcecute requires it.
                LvwFocus = false;
                CmbDatabankSelectedChanged();
                Notify("CmbDatabankSelectedIndex");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        public ObservableCollection<string> CmbDatabankSource
        {
            get { return _CmbDatabankSource; }
        }

        public ObservableCollection<string> AcmbVaryPropertySource
        {
            get { return _AcmbVaryPropertySource; }
        }

        public int UomQuantitySelectedIndex
        {
            get { return _UomQuantitySelectedIndex; }
            set
            {
                _UomQuantitySelectedIndex = value;
                // Changing the unit system saves the shown record and then reloads it. The save
                // converts with _mCrntUom, which still holds the old system, and only then does
                // FillData copy the new index into _mCrntUom.
                FillData(true, true);
                Notify("UomQuantitySelectedIndex");
            }
        }

        public ObservableCollection<string> UomQuantityCollection
        {
            get { return _UomQuantityCollection; }
            set { _UomQuantityCollection = value; }
        }

        public Visibility UomQuantityVisibility
        {
            get { return _UomQuantityVisibility; }
            set
            {
                _UomQuantityVisibility = value;
                Notify("UomQuantityVisibility");
            }
        }

        public ComponentInfo LvwListSelectedItem
        {
            get { return _LvwListSelectedItem; }
            set
            {
                _LvwListSelectedItem = value;
                Notify("LvwListSelectedItem");
            }
        }

        /// <summary>
        /// Set by the view. Delete is offered only while this is true.
        /// </summary>
        public bool LvwFocus { get; set; }

        public ObservableCollection<ComponentInfo> LvwListSource
        {
            get { return _LvwListSource; }
            set { _LvwListSource = value; }
        }

        #endregion

        /// <summary>
        /// Holds one fixed property as stored on disk: a 4-byte float and a 1-byte code, 5 bytes in
        /// all.
        /// </summary>
        class tagOneFixData
        {
            public float Value;
            public byte Code;

            public tagOneFixData()
            {
            }
        }

        /// <summary>
        /// Holds one fixed-data record: 26 values of 5 bytes, 13 four-byte entry numbers and a
        /// 2-byte short, so 130 + 52 + 2 = 184 bytes, the stride SaveOneRecord uses. Entry[i] is
        /// the 1-based equation record where property i + 1's chain starts, or 0 for none.
        /// </summary>
        class tagFixData
        {
            public readonly tagOneFixData[] dat;

            public readonly int[] Entry;
            public short Dummy;

            public tagFixData()
            {
                dat = new tagOneFixData[26];
                for (int i = 0; i < dat.Length; i++)
                    dat[i] = new tagOneFixData();

                Entry = new int[13];
            }
        }

        /// <summary>
        /// Holds one equation record: 8 float coefficients, a low and a high temperature, a key and
        /// a link, so 32 + 8 + 4 + 4 = 48 bytes. NextEntry is the 1-based record of the same
        /// property's next equation, and 0 ends the chain.
        /// </summary>
        class tagOneEqData
        {
            public readonly float[] Coef;

            public readonly float[] Temp;
            public int EqKey;
            public int NextEntry;
            public tagOneEqData()
            {
                Coef = new float[8];
                Temp = new float[2];
            }
        }

        /// <summary>
        /// Holds up to eight equations of one property in chain order. NumEq tells how many leading
        /// slots are in use.
        /// </summary>
        class tagOnePropEqData
        {
            public readonly tagOneEqData[] dat;

            public short NumEq;

            public tagOnePropEqData()
            {
                dat = new tagOneEqData[8];
                for (int i = 0; i < dat.Length; i++)
                    dat[i] = new ChemDBMaintenanceViewModel.tagOneEqData();
            }
        }

        /// <summary>
        /// Holds all data of one component in memory: its fixed-data record plus one equation chain
        /// for each of the 13 properties, at index property number minus one.
        /// </summary>
        class tagCompData
        {
            public tagFixData FixData;

            public readonly tagOnePropEqData[] EqData;

            public tagCompData()
            {
                FixData = new ChemDBMaintenanceViewModel.tagFixData();
                EqData = new ChemDBMaintenanceViewModel.tagOnePropEqData[13];
                for (int i = 0; i < EqData.Length; i++)
                    EqData[i] = new ChemDBMaintenanceViewModel.tagOnePropEqData();
            }
        }



        #region Construct

        public ChemDBMaintenanceViewModel(IATVService server)
        {
            UserInputSearchTxt = false;
            AcmbVaryPropertySelectedIndex = 0;
            _atvServer = server;

            _utiltiesApp = _atvServer.GetAppByName("UTILITIES");
            SetUpPaths();
            // If any DAT\PDA file is missing or cannot be copied, construction stops here. No temp
            // files are then made, and GrdIDSVM, GrdFixVM and GrdVaryVM stay null.
            if (!CheckDatabank())
                return;
            CreateTempFile();
            InitGridViewModel();

            // Initialize runs before the index tables are read, so both tables are still null
            // during it. GetBjacDatabank reads them only for the BJAC and standard databanks.
            Initialize();
            //Read the chemical databank index file for easy search of the chemical component
            InitBJACChemDBIndexTable();
        }

        /// <summary>
        /// Each grid shows one row of named arrays in _utiltiesApp. The first holds component
        /// identity, the second eight fixed properties, and the third the temperature range, key
        /// and five coefficients of the current property's equations. Each DataChanged handler
        /// marks the databank changed and enables Update.
        /// </summary>
        private void InitGridViewModel()
        {
            EDRPropertyBag propBag = new EDRPropertyBag();
            propBag.WriteProperty("AutoNumbering", false);
            propBag.WriteProperty("DataOrientation", DataOrientation.Horizontal);
            propBag.WriteProperty("Variable", "CompID,CompName, CompFormula,CompSynonym");
            GrdIDSVM = new EDRGridViewModel(_utiltiesApp, propBag);
            GrdIDSVM.DataChanged += grdIDSVM_DataChanged;

            propBag = new EDRPropertyBag();
            propBag.WriteProperty("AutoNumbering", false);
            propBag.WriteProperty("DataOrientation", DataOrientation.Horizontal);
            propBag.WriteProperty("Variable", "MolWt,MolVol,CrtTemp,CrtPress,CrtVol,CrtComp,MeltTemp,BoilTemp");
            GrdFixVM = new EDRGridViewModel(_utiltiesApp, propBag);
            GrdFixVM.DataChanged += grdFixVM_DataChanged;

            propBag = new EDRPropertyBag();
            propBag.WriteProperty("AutoNumbering", false);
            propBag.WriteProperty("DataOrientation", DataOrientation.Horizontal);
            propBag.WriteProperty("Variable", "EqTempLow,EqTempHi,EqKey,EqC1,EqC2,EqC3,EqC4,EqC5");
            GrdVaryVM = new EDRGridViewModel(_utiltiesApp, propBag);
            GrdVaryVM.DataChanged += grdVaryVM_DataChanged;
        }

        /// <summary>
        /// Fills the combo sources, sets the starting property and unit map, then loads the
        /// starting databank's list and both of its binary files. The last UomQuantitySelectedIndex
        /// assignment is what loads the first component, through FillData.
        /// </summary>
        private void Initialize()
        {
            _CmbSearchBySourceDic.Add(_c_Name, BelneLia.EDR.Resources.Localization.UtilityForms.ChemView_Name);
            _CmbSearchBySourceDic.Add(_c_Formula, BelneLia.EDR.Resources.Localization.UtilityForms.ChemView_Formula);
            _CmbSearchBySourceDic.Add(_c_ID, BelneLia.EDR.Resources.Localization.UtilityForms.ChemView_ID);
            _CmbSearchBySourceDic.Add(_c_Synonym, BelneLia.EDR.Resources.Localization.UtilityForms.ChemView_Synonym);

            _CmbDatabankSource.Add("BJAC");
            _CmbDatabankSource.Add("Standard");
            _CmbDatabankSource.Add("User");

            // The order must match ChemDBMaintenanceUOMQuantityIndex, because the selected index
            // and that enum's values are used interchangeably.
            UomQuantityCollection.Add("US");
            UomQuantityCollection.Add("SI");
            UomQuantityCollection.Add("Metric");

            // These twelve entries cover properties 1 to 7 and 9 to 13. Property 8 has no entry,
            // and its _mVarUom value is 0.
            _AcmbVaryPropertySource.Add("Density - solid");
            _AcmbVaryPropertySource.Add("Density - liquid");
            _AcmbVaryPropertySource.Add("Vapor pressure");
            _AcmbVaryPropertySource.Add("Latent heat");
            _AcmbVaryPropertySource.Add("Specific heat - solid");
            _AcmbVaryPropertySource.Add("Specific heat - liquid");
            _AcmbVaryPropertySource.Add("Specific heat - gas");
            _AcmbVaryPropertySource.Add("Viscosity - liquid");
            _AcmbVaryPropertySource.Add("Viscosity - gas");
            _AcmbVaryPropertySource.Add("Thermal conductivity - liquid");
            _AcmbVaryPropertySource.Add("Thermal conductivity - gas");
            _AcmbVaryPropertySource.Add("Surface tension");

             

            // With _mCrntRec at 0, the databank assignment below only sets grid enabling. It
            // neither saves nor reloads anything.
            _mCrntRec = 0;
            
            AcmbVaryPropertySelectedIndex = 1;

            _mVarUom.Add(1, 17);
            _mVarUom.Add(2, 17);
            _mVarUom.Add(3, 23);
            _mVarUom.Add(4, 13);
            _mVarUom.Add(5, 15);
            _mVarUom.Add(6, 15);
            _mVarUom.Add(7, 15);
            _mVarUom.Add(8, 0);
            _mVarUom.Add(9, 18);
            _mVarUom.Add(10, 18);
            _mVarUom.Add(11, 19);
            _mVarUom.Add(12, 19);
            _mVarUom.Add(13, 20);
            // Combo index 1 gives property 2. The number is also stored in the TempVaryProperty
            // scalar, as acmbVaryProperty_SelectionChanged does on every change.
            _mCrntProp = AcmbVaryPropertySelectedIndex + 1;
            _utiltiesApp.Scalars["TempVaryProperty"].set_Param(1, -1);
            _utiltiesApp.Scalars["TempVaryProperty"].set_Value("", _mCrntProp);

            PrepareFiles();

            // The setter runs CmbDatabankSelectedChanged, which returns early because _mCrntRec is
            // 0. GetBjacDatabank is therefore called here with index + 1, the databank number for
            // that combo entry.
            CmbDatabankSelectedIndex = (int)ChemicalDBType.DIPPR;
            GetBjacDatabank(CmbDatabankSelectedIndex + 1);


            // *** READ ONE RECORD OF FIXED DATA
            FixDataBinaryRead(_mFixName);

            // *** READ ONE RECORD OF VARYING DATA
            ReadEqData(_mVarName);
            // New equations are numbered from this count onward.
            _mNumOfEqRecs = _AllEqData.Count;

            CmbSearchBySelectedIndex = 0;
            // The display starts in the server's default unit system. An unmatched value leaves
            // _mCrntUom at 0.
            switch (_atvServer.DefaultUnits)
            {
                case (int)UOMSystem.US:
                case (int)UOMSystem.StreamsUS:
                    _mCrntUom = (int)ChemDBMaintenanceUOMQuantityIndex.US;
                    break;
                case (int)UOMSystem.SI:
                case (int)UOMSystem.StreamsSI:
                    _mCrntUom = (int)ChemDBMaintenanceUOMQuantityIndex.SI;
                    break;
                case (int)UOMSystem.Metric:
                case (int)UOMSystem.StreamsMetric:
                    _mCrntUom = (int)ChemDBMaintenanceUOMQuantityIndex.Metric;
                    break;
            }

            
            // BJAC and User records always open in US units, whatever the server default is.
            if (_mCrntDatabank == (int)ChemicalDBType.BJAC || _mCrntDatabank == (int)ChemicalDBType.User)
                _mCrntUom = (int)ChemDBMaintenanceUOMQuantityIndex.US;

            // The first item must be selected before the assignment below, or FillData returns
            // without loading anything.
            if (LvwListSource.Count > 0)
                LvwListSelectedItem = LvwListSource[0];
            else
                LvwListSelectedItem = null;

            // This assignment runs FillData. _mCrntRec is still 0, so nothing is saved, and the
            // selected first component is read and shown.
            UomQuantitySelectedIndex = _mCrntUom;

            // Update starts disabled, whatever the load before it set.
            _UpdateEnabled = false;
        }

        /// <summary>
        /// For each of the nine DAT\PDA files, copies it into the customized folder only when that
        /// folder exists, the DAT\PDA file exists and no copy is there yet. Copies already in the
        /// customized folder are never overwritten.
        /// </summary>
        private void PrepareFiles()
        {
            string customizedFolder = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;

            string orgPath = _atvServer.GetPath() + "DAT\\PDA\\";
            if (Directory.Exists(customizedFolder))
            {
                foreach (string file in new string[] { "D_FXBJAC.PDA", "D_VABJAC.PDA", "D_FXDIPP.PDA", "D_VADIPP.PDA", "D_FXPRIV.PDA",
                                                       "D_VAPRIV.PDA", "D_IDPRIV.PDA", "D_IDDIPP.PDA", "D_IDBJAC.PDA" })
                {
                    string orgFile = Path.Combine(orgPath, file);
                    string cusFile = Path.Combine(customizedFolder, file);
                    if (File.Exists(orgFile) && !File.Exists(cusFile))
                        File.Copy(orgFile, cusFile);
                }
            }
        }

        /// <summary>
        /// Rebuilds LvwListSource in place rather than replacing it, so the bound collection keeps
        /// the same instance. Indexes 0 to 3 follow the order of _CmbSearchBySourceDic, and any
        /// other index leaves componentSource empty, which empties the list.
        /// </summary>
        private void SearchByChanged()
        {
            List<ComponentInfo> componentSource = new List<ComponentInfo>();
            if (CmbSearchBySelectedIndex == 0)
            {
                componentSource = LvwListSource.OrderBy(p => p.Name).ToList();
            }
            else if (CmbSearchBySelectedIndex == 1)
            {

                componentSource = LvwListSource.OrderBy(p => p.Formula).ToList();
            }
            else if (CmbSearchBySelectedIndex == 2)
            {
                componentSource = LvwListSource.OrderBy(p => p.ID).ToList();
            }
            else if (CmbSearchBySelectedIndex == 3)
            {
                componentSource= LvwListSource.OrderBy(p => p.Synonym).ToList();
            }
            LvwListSource.Clear();
            foreach (ComponentInfo componentInfo in componentSource)
                LvwListSource.Add(componentInfo);

            if (LvwListSource.Count > 0)
                LvwListSelectedItem = LvwListSource[0];
            else
                LvwListSelectedItem = null;

            SetSearchText();
        }

        /// <summary>
        /// Prefers an exact, case-sensitive match over the first case-insensitive prefix match in
        /// list order. With BENZENE and BENZOIC ACID listed and "benz" typed, nothing matches
        /// exactly, so BENZENE is selected and returned. When nothing matches, it returns null and
        /// keeps the current selection.
        /// </summary>
        public ComponentInfo SearchTextChanged(string searchTxt)
        {
            ComponentInfo firstItem = null;
            ComponentInfo exactItem = null;
            if (CmbSearchBySelectedIndex == 0)
            {
                firstItem = LvwListSource.Where<ComponentInfo>(p => p.Name.StartsWith(searchTxt, true, CultureInfo.InvariantCulture)).FirstOrDefault();
                exactItem = LvwListSource.Where<ComponentInfo>(p => p.Name.Equals(searchTxt)).FirstOrDefault();
            }
            else if (CmbSearchBySelectedIndex == 1)
            {
                firstItem = LvwListSource.Where<ComponentInfo>(p => p.Formula.StartsWith(searchTxt, true, CultureInfo.InvariantCulture)).FirstOrDefault();
                exactItem = LvwListSource.Where<ComponentInfo>(p => p.Formula.Equals(searchTxt)).FirstOrDefault();
            }
            else if (CmbSearchBySelectedIndex == 2)
            {
                firstItem = LvwListSource.Where<ComponentInfo>(p => p.ID.StartsWith(searchTxt, true, CultureInfo.InvariantCulture)).FirstOrDefault();
                exactItem = LvwListSource.Where<ComponentInfo>(p => p.ID.Equals(searchTxt)).FirstOrDefault();
            }
            else if (CmbSearchBySelectedIndex == 3)
            {
                firstItem = LvwListSource.Where<ComponentInfo>(p => p.Synonym.StartsWith(searchTxt, true, CultureInfo.InvariantCulture)).FirstOrDefault();
                exactItem = LvwListSource.Where<ComponentInfo>(p => p.Synonym.Equals(searchTxt)).FirstOrDefault();
            }

            if (exactItem != null) // exact match
            {
                LvwListSelectedItem = exactItem;
                return exactItem;
            }
            else if (firstItem != null) // not exact match, return starts with item
            {
                LvwListSelectedItem = firstItem;
                return firstItem;
            }
            else
                return null;
        }

        /// <summary>
        /// Asks the server for a unit name: uomIndex picks the quantity and unitOfMeasureIndex the
        /// unit system, both narrowed to short. Callers pass the display index plus one, or 0 where
        /// a type name is wanted, as for VType in ConvertEq. Without a server it returns an empty
        /// string.
        /// </summary>
        private string mBjUom(int unitOfMeasureIndex, int uomIndex)
        {
            if (_atvServer == null) return string.Empty;
            string VBUOMName = string.Empty;
            short unitIndex = (short)unitOfMeasureIndex;
            return _atvServer.GetNewUom((short)uomIndex, ref VBUOMName, ref unitIndex);
        }

        /// <summary>
        /// Points _mFixName and _mVarName at the temp files of databank nDatabank and drops the
        /// shown record. Any other number leaves both names as they were.
        /// </summary>
        private void InitForNewDatabank(int nDatabank)
        {
            _mCrntCompData = _mDummyCompData;

            _mCrntRec = 0;
            _mCrntDatabank = nDatabank;

            this.LvwListSource.Clear();

            switch (nDatabank)
            {
                case (int)ChemicalDBType.BJAC:

                    this._mFixName = this.BjacTempPath;
                    this._mVarName = this.BjacEQTempPath;
                    break;
                case (int)ChemicalDBType.DIPPR:

                    this._mFixName = this.StandardTempPath;
                    this._mVarName = this.StandardEQTempPath;
                    break;
                case (int)ChemicalDBType.User:

                    this._mFixName = this.UserTempPath;
                    this._mVarName = this.UserEQTempPath;
                    break;
            }
        }

        //Get the user chemical componnet database
        private void GetUserDatabank()
        {
            string inbuff = null;
            string ID = null;
            string cmpName = null;
            string Formula = null;
            string Synonym = null;
            int intfileNbr = 0;
            int currentNumber = 0;

            // Reads the temp user index one line at a time. Mid counts from 1, so the ID is in
            // columns 1-5, the formula in 11-26, the name in 27-66 and the synonym in 67-82, the
            // layout SaveUserIndex writes.
            intfileNbr = Microsoft.VisualBasic.FileSystem.FreeFile();
            Microsoft.VisualBasic.FileSystem.FileOpen(intfileNbr, this.UserIDTempPath, Microsoft.VisualBasic.OpenMode.Input, Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
            this._mUserMaxID = 0L;
            while (!Microsoft.VisualBasic.FileSystem.EOF(intfileNbr))
            {
                
                inbuff = Microsoft.VisualBasic.FileSystem.LineInput(intfileNbr);
                cmpName = Microsoft.VisualBasic.Strings.UCase(Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(inbuff, 27, 40)));
                ID = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(inbuff, 1, 5));
                // The number after the first character updates _mUserMaxID, so "U17" gives 17.
                // Non-numeric text there makes Convert.ToInt32 throw while the file is still open.
                currentNumber = System.Convert.ToInt32(Microsoft.VisualBasic.Strings.Mid(ID, 2));
                if (this._mUserMaxID == 0L)
                {
                    this._mUserMaxID = currentNumber;
                }
                else if (currentNumber > this._mUserMaxID)
                {
                    this._mUserMaxID = currentNumber;
                }
                // Lines named NO LONGER AVAILABLE still count toward _mUserMaxID but are left out
                // of the list. They are therefore also left out of what SaveUserIndex writes back.
                if (cmpName != "NO LONGER AVAILABLE")
                {
                    ID = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(inbuff, 1, 5));
                    Formula = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(inbuff, 11, 16));
                    Synonym = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(inbuff, 67, 16));

                    ComponentInfo item = new ComponentInfo();
                    item.ID = ID;
                    item.Name = cmpName;
                    item.Formula = Formula;
                    item.Synonym = Synonym;
                    LvwListSource.Add(item);
                }
            }

            Microsoft.VisualBasic.FileSystem.FileClose(intfileNbr);

        }

        /// <summary>
        /// Rebuilds the list for databank nDatabank: BJAC and standard come from the index tables,
        /// User from its index file. GetEntry then adds each item's record number. Only BJAC shows
        /// the unit choice; the others are set to SI through the property setter, which runs
        /// FillData. Only the User databank lets name, synonym and formula be edited.
        /// </summary>
        private void GetBjacDatabank(int nDatabank)
        {
            LvwListSource.Clear();
            this.InitForNewDatabank(nDatabank);
            if (nDatabank == (int)ChemicalDBType.BJAC)
            {
                this.UomQuantityVisibility = Visibility.Visible;

                foreach (DataRow item in this._BJACChemDBIndexTable_BJac.Rows)
                {
                    ComponentInfo componentInfo = new ComponentInfo();
                    componentInfo.ID = item["BID"].ToString();
                    componentInfo.Name = item[_c_Name].ToString();
                    componentInfo.Formula = item[_c_Formula].ToString();
                    componentInfo.Synonym = item[_c_Synonym].ToString();
                    componentInfo.SearchName = item["SearchName"].ToString();
                    this.LvwListSource.Add(componentInfo);
                }
            }
            else if (nDatabank == (int)ChemicalDBType.DIPPR)
            {
                this.UomQuantitySelectedIndex = (int)ChemDBMaintenanceUOMQuantityIndex.SI;
                this.UomQuantityVisibility = Visibility.Collapsed;

                foreach (DataRow item in this._BJACChemDBIndexTable_STD.Rows)
                {
                    ComponentInfo componentInfo = new ComponentInfo();
                    componentInfo.ID = item["DID"].ToString();
                    componentInfo.Name = item[_c_Name].ToString();
                    componentInfo.Formula = item[_c_Formula].ToString();
                    componentInfo.Synonym = item[_c_Synonym].ToString();
                    componentInfo.SearchName = item["SearchName"].ToString();
                    this.LvwListSource.Add(componentInfo);
                }
            }
            else
            {
                this.UomQuantitySelectedIndex = (int)ChemDBMaintenanceUOMQuantityIndex.SI;
                this.UomQuantityVisibility = Visibility.Collapsed;

                this.GetUserDatabank();
            }

            this.GetEntry(nDatabank);

            this._utiltiesApp.Arrays["CompID"].Enabled = false;
            if (nDatabank == (int)ChemicalDBType.User)
            {
                this._utiltiesApp.Arrays["CompName"].Enabled = true;
                this._utiltiesApp.Arrays["CompSynonym"].Enabled = true;
                this._utiltiesApp.Arrays["CompFormula"].Enabled = true;
            }
            else
            {
                this._utiltiesApp.Arrays["CompName"].Enabled = false;
                this._utiltiesApp.Arrays["CompSynonym"].Enabled = false;
                this._utiltiesApp.Arrays["CompFormula"].Enabled = false;
            }

        }

        /// <summary>
        /// Both databanks share one index table. BJAC rows have a BID starting with B and standard
        /// rows a DID starting with D, and each set is sorted by SearchName.
        /// </summary>
        private void InitBJACChemDBIndexTable()
        {
            this._BJACChemDBIndexTable_BJac = DatabaseHelper2.Instance.GetDataTable("SELECT * FROM BJACChemDBIndex WHERE BID LIKE 'B%' ORDER BY SearchName", "Bjac", "");
            this._BJACChemDBIndexTable_STD = DatabaseHelper2.Instance.GetDataTable("SELECT * FROM BJACChemDBIndex WHERE DID LIKE 'D%' ORDER BY SearchName", "Std", "");
        }

        /// <summary>
        /// Returns scr padded with spaces, or cut, to exactly length characters. "C2H6O" with 16
        /// gives the text plus 11 spaces, and null or empty gives 16 spaces. Replace acts only on
        /// the first scr.Length characters, which are all spaces, so it overwrites the start.
        /// </summary>
        private StringBuilder GetStringWithBlank(string scr, int length)
        {
            string totalSpace = new string(' ', length);
            StringBuilder blankStr = new StringBuilder(totalSpace);
            if (scr != null && scr.Length >= length)
                scr = scr.Substring(0, length);
            if (!string.IsNullOrEmpty(scr))
                blankStr.Replace(totalSpace.Substring(0, scr.Length), scr, 0, scr.Length);
            return blankStr;
        }

        /// <summary>
        /// Writes the whole list to the temp user index in its current display order, one
        /// fixed-width line per item. The ID goes in columns 1-6, "0" in 7-10, the formula in
        /// 11-26, the name in 27-66, the synonym in 67-82 and the record number in 83-86, where
        /// GetUserDatabank and GetEntry read them.
        /// </summary>
        private void SaveUserIndex()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ComponentInfo item in LvwListSource)
            {
                sb.Append(GetStringWithBlank(item.ID, 6));
                sb.Append(GetStringWithBlank("0", 4));
                sb.Append(GetStringWithBlank(item.Formula, 16));
                sb.Append(GetStringWithBlank(item.Name, 40));
                sb.Append(GetStringWithBlank(item.Synonym, 16));
                sb.Append(GetStringWithBlank(item.EntryInfo.ToString(), 4));
                sb.AppendLine();
            }


            string outbuff = sb.ToString();
            // The last line's break is trimmed, so the file does not end with an empty line.
            outbuff = outbuff.TrimEnd(System.Environment.NewLine.ToCharArray());

            int intfileNbr = 0;
            intfileNbr = Microsoft.VisualBasic.FileSystem.FreeFile();
            Microsoft.VisualBasic.FileSystem.FileOpen(intfileNbr, UserIDTempPath, Microsoft.VisualBasic.OpenMode.Output, Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
            Microsoft.VisualBasic.FileSystem.Print(intfileNbr, new object[] { outbuff });
            Microsoft.VisualBasic.FileSystem.FileClose(intfileNbr);

        }

        /// <summary>
        /// Maps each component ID to its fixed-data record number, taken from columns 83-86 of the
        /// databank's index. BJAC and standard indexes are read from the customized folder and the
        /// user index from its temp copy. The ID sits in columns 6-10 for the standard databank and
        /// in 1-5 otherwise.
        /// </summary>
        private void GetEntry(int nDatabank)
        {
            object response = null;

            string sFile = null;

            switch (nDatabank)
            {
                case (int)ChemicalDBType.BJAC:
                    sFile = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_IDBJAC.PDA");
                    break;
                case (int)ChemicalDBType.DIPPR:
                    sFile = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_IDDIPP.PDA");
                    break;
                case (int)ChemicalDBType.User:
                    sFile = this.UserIDTempPath;
                    break;
            }

            int intFileNumber = 0;
            string entryInfo = null;
            string compNbr = null;
            intFileNumber = Microsoft.VisualBasic.FileSystem.FreeFile();
            Microsoft.VisualBasic.Collection entries = new Microsoft.VisualBasic.Collection();
            Microsoft.VisualBasic.FileSystem.FileOpen(intFileNumber, sFile, Microsoft.VisualBasic.OpenMode.Input, Microsoft.VisualBasic.OpenAccess.Default, Microsoft.VisualBasic.OpenShare.Default, -1);
            while (!Microsoft.VisualBasic.FileSystem.EOF(intFileNumber))
            {
                sFile = Microsoft.VisualBasic.FileSystem.LineInput(intFileNumber);
                if (nDatabank == (int)ChemicalDBType.DIPPR)
                {
                    // * Id is in a different place for BJAC and DIPPR
                    compNbr = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(sFile, 6, 5));
                }
                else
                {
                    compNbr = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(sFile, 1, 5));
                }
                entryInfo = Microsoft.VisualBasic.Strings.Trim(Microsoft.VisualBasic.Strings.Mid(sFile, 83, 4));
                // A repeated ID is stored under a numbered key so that Add does not fail. A third
                // "B100" becomes "B100-2" after "B100" and "B100-1", and only the first is found
                // later by the plain ID.
                if (entries.Contains(Microsoft.VisualBasic.Strings.UCase(compNbr)))
                {
                    int i = 1;
                    while (entries.Contains(Microsoft.VisualBasic.Strings.UCase(compNbr + "-" + i))) i++;
                    compNbr = compNbr + "-" + i;
                }
                entries.Add(entryInfo, Microsoft.VisualBasic.Strings.UCase(compNbr), null, null);

            }
            Microsoft.VisualBasic.FileSystem.FileClose(intFileNumber);

            try
            {
                // Items whose ID is not in the index keep their EntryInfo. A non-numeric entry
                // stops the loop at that item and shows an error box.
                foreach (ComponentInfo lvItem in LvwListSource)
                {
                    // contains check
                    if (entries.Contains(lvItem.ID))
                        lvItem.EntryInfo = int.Parse((entries[lvItem.ID]).ToString());
                }

            }
            catch 
            {
                Microsoft.VisualBasic.Interaction.MsgBox("Internal error: Item.Text  has no entry!", Microsoft.VisualBasic.MsgBoxStyle.Critical, response);
            }
        }


        /// <summary>
        /// Loads every 184-byte record of fileName into _AllFixData in file order. If the length is
        /// not a whole number of records, the reader throws EndOfStreamException, after the list
        /// has already been cleared.
        /// </summary>
        private void FixDataBinaryRead(string fileName)
        {
            _AllFixData.Clear();
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.ASCII);
                while (fileStream.Position < fileStream.Length)
                {
                    tagFixData data = new ChemDBMaintenanceViewModel.tagFixData();

                    for (int i = 0; i < data.dat.Length; i++)
                    {
                        data.dat[i].Value = binaryReader.ReadSingle();
                        data.dat[i].Code = binaryReader.ReadByte();
                    }

                    for (int i = 0; i < data.Entry.Length; i++)
                    {
                        data.Entry[i] = binaryReader.ReadInt32();
                    }
                    data.Dummy = binaryReader.ReadInt16();

                    _AllFixData.Add(data);
                }
                fileStream.Close();
            }
        }

        /// <summary>
        /// Appends one record to fileName in the same 184-byte layout that FixDataBinaryRead reads.
        /// </summary>
        private void FixDataWrite(tagFixData data, string fileName)
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Append, FileAccess.Write))
            {
                BinaryWriter binaryWriter = new BinaryWriter(fileStream, Encoding.ASCII);
                for (int i = 0; i < data.dat.Length; i++)
                {
                    binaryWriter.Write(data.dat[i].Value);
                    binaryWriter.Write(data.dat[i].Code);
                }

                for (int i = 0; i < data.Entry.Length; i++)
                {
                    binaryWriter.Write(data.Entry[i]);
                }
                binaryWriter.Write(data.Dummy);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Reads all 48-byte equation records into a new list and swaps it in only at the end. A
        /// read that throws therefore leaves the previous _AllEqData in place.
        /// </summary>
        private void ReadEqData(string fileName)
        {
            List<tagOneEqData> newEqData = new List<tagOneEqData>();
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.ASCII);
                while (fileStream.Position < fileStream.Length)
                {
                    tagOneEqData data = new ChemDBMaintenanceViewModel.tagOneEqData();
                    for (int i = 0; i < data.Coef.Length; i++)
                    {
                        data.Coef[i] = binaryReader.ReadSingle();
                    }

                    for (int i = 0; i < data.Temp.Length; i++)
                    {
                        data.Temp[i] = binaryReader.ReadSingle();
                    }
                    data.EqKey = binaryReader.ReadInt32();
                    data.NextEntry = binaryReader.ReadInt32();
                    newEqData.Add(data);
                }
            }
            _AllEqData = newEqData;
        }

        /// <summary>
        /// Loads record nRecNum. The fixed part is the list object itself, and each property's
        /// chain is followed from Entry through NextEntry, copying link after link into the next
        /// slot. If Entry[2] is 5, record 5's NextEntry is 9 and record 9's is 0, then property 3
        /// gets two equations and NumEq 2.
        /// </summary>
        private void GetOneRecord(int nRecNum)
        {
            this._mCrntRec = nRecNum;

            // The record number is 1-based. Zero means no record is selected and leaves the
            // current data untouched.
            if (this._mCrntRec <= this._AllFixData.Count && this._mCrntRec > 0)
            {
                tagFixData fixData = this._AllFixData[this._mCrntRec - 1];
                if (_mCrntCompData == null) _mCrntCompData = new tagCompData();
                this._mCrntCompData.FixData = fixData;
                for (int i = 0; i < fixData.Entry.Length; i++)
                {
                    int nSize = -1;
                    // With no entry, nSize stays -1, so NumEq becomes 0 below.
                    if (fixData.Entry[i] > 0)
                    {
                        // Entry numbers are 1-based, so entry 5 is list element 4.
                        int nEntry = _mCrntCompData.FixData.Entry[i] - 1;

                        // An entry past the end of the equation list skips the property entirely,
                        // leaving its NumEq as it was.
                        if (this._AllEqData.Count <= nEntry)
                            continue;

                        int nextEntry = 0;
                        do
                        {
                            nSize++;
                            for (int j = 0; j < 8; j++)
                            {
                                _mCrntCompData.EqData[i].dat[nSize].Coef[j] = this._AllEqData[nEntry].Coef[j];
                            }

                            for (int j = 0; j < 2; j++)
                            {
                                _mCrntCompData.EqData[i].dat[nSize].Temp[j] = this._AllEqData[nEntry].Temp[j];
                            }

                            _mCrntCompData.EqData[i].dat[nSize].EqKey = this._AllEqData[nEntry].EqKey;
                            _mCrntCompData.EqData[i].dat[nSize].NextEntry = this._AllEqData[nEntry].NextEntry;
                            nextEntry = this._AllEqData[nEntry].NextEntry;
                            nEntry = nextEntry - 1;
                        } while (nextEntry > 0);
                    }
                    _mCrntCompData.EqData[i].NumEq = (short)(nSize + 1);
                }


            }
        }


        /// <summary>
        /// Writes the shown record, already in database units, to the current databank's temp
        /// files. The fixed part goes at (nRecNum - 1) * 184, so record 3 starts at byte 368. Each
        /// equation goes at (entry - 1) * 48, following the chain from Entry. A position past the
        /// end lengthens the file, which is how a new user record is stored.
        /// </summary>
        private void SaveOneRecord(int nRecNum)
        {
            tagFixData fixData = _mCrntCompData.FixData;
            tagOneEqData eqData = new ChemDBMaintenanceViewModel.tagOneEqData();
            tagOnePropEqData[] propEqData = _mCrntCompData.EqData;

            using (FileStream fileStream = new FileStream(_mFixName, FileMode.Open, FileAccess.Write))
            {
                BinaryWriter binaryWriter = new BinaryWriter(fileStream, Encoding.ASCII);
                fileStream.Position = (nRecNum - 1) * 184;

                for (int i = 0; i < fixData.dat.Length; i++)
                {
                    binaryWriter.Write(fixData.dat[i].Value);
                    binaryWriter.Write(fixData.dat[i].Code);
                }

                for (int i = 0; i < fixData.Entry.Length; i++)
                {
                    binaryWriter.Write(fixData.Entry[i]);
                }
                binaryWriter.Write(fixData.Dummy);
                fileStream.Close();
            }

            using (FileStream fileStream = new FileStream(_mVarName, FileMode.Open, FileAccess.Write))
            {
                BinaryWriter binaryWriter = new BinaryWriter(fileStream, Encoding.ASCII);
                for (int nProp = 0; nProp < 13; nProp++)
                {
                    // Properties without equations are not written, and their old records stay in
                    // the file unlinked.
                    if (propEqData[nProp].NumEq > 0)
                    {
                        int nEntry = fixData.Entry[nProp] - 1;
                        for (int i = 0; i < propEqData[nProp].NumEq; i++)
                        {
                            eqData = propEqData[nProp].dat[i];
                            fileStream.Position = nEntry * 48;
                            for (int j = 0; j < eqData.Coef.Length; j++)
                            {
                                binaryWriter.Write(eqData.Coef[j]);
                            }

                            for (int j = 0; j < eqData.Temp.Length; j++)
                            {
                                binaryWriter.Write(eqData.Temp[j]);
                            }
                            binaryWriter.Write(eqData.EqKey);
                            binaryWriter.Write(eqData.NextEntry);
                            if (eqData.NextEntry > 0)
                                nEntry = eqData.NextEntry - 1;
                        }
                    }
                }
                fileStream.Close();
            }

            // A paste gives the record new entry numbers beyond the old end of file, and a new
            // component a new record. The file is re-read so the in-memory lists and
            // _mNumOfEqRecs match what was just written.
            if (this._mHasPasted || nRecNum > this._AllFixData.Count)
            {
                // *** READ ONE RECORD OF FIXED DATA
                FixDataBinaryRead(_mFixName);

                // *** READ ONE RECORD OF VARYING DATA
                ReadEqData(_mVarName);
                _mNumOfEqRecs = _AllEqData.Count;
                _mHasPasted = false;
            }
        }

        /// <summary>
        /// Optionally saves the shown record, then shows the selected item. The record number comes
        /// from its EntryInfo, and the identity fields go to the ID grid. With bGetRecord the
        /// record is read from the lists; without it, _mCrntCompData is shown as it is, as
        /// AddNewComponent needs. Equations are converted to display units and shown for the
        /// current property.
        /// </summary>
        private void FillData(bool bGetRecord = true, bool bSaveData = true)
        {
            if (LvwListSelectedItem == null)
                return;

            if (bSaveData)
                SaveCurrentData();

            // This must come after SaveCurrentData, because the save has to convert with the old
            // unit system and write to the old record number.
            _mCrntUom = UomQuantitySelectedIndex;
            _mCrntRec = LvwListSelectedItem.EntryInfo;
            this._utiltiesApp.Arrays["CompName"].set_Values(1, "", LvwListSelectedItem.Name);
            this._utiltiesApp.Arrays["CompFormula"].set_Values(1, "", LvwListSelectedItem.Formula);
            this._utiltiesApp.Arrays["CompID"].set_Values(1, "", LvwListSelectedItem.ID);
            this._utiltiesApp.Arrays["CompSynonym"].set_Values(1, "", LvwListSelectedItem.Synonym);


            if (bGetRecord)
                GetOneRecord(_mCrntRec);

            // The second argument is the 1-based slot in FixData.dat and the third the quantity
            // index for the field's unit. Slots 7 and 8 are not shown.
            AssignValue("MolWt", 1, 0);

            AssignValue("MolVol", 10, 29);

            AssignValue("CrtTemp", 2, (int)PropertyUnit.Temperature);

            AssignValue("CrtPress", 3, (int)PropertyUnit.Pressure);

            AssignValue("CrtVol", 4, 29);

            AssignValue("CrtComp", 5, 0);

            AssignValue("MeltTemp", 6, (int)PropertyUnit.Temperature);

            AssignValue("BoilTemp", 9, (int)PropertyUnit.Temperature);

            this.GrdFixVM.SetData();

            ConvertEq((int)ChemDBMaintenanceContvertEqIndex.From, ref _mCrntCompData);
            AssignEq();

            // Cleared so the next selection change does not write back a record that was only
            // loaded.
            _utiltiesApp.IsDirty = false;
            

        }

        /// <summary>
        /// Copies the selection's field for the current search key into SearchText, unless the two
        /// already match ignoring case. Text the user typed in another case is therefore kept.
        /// </summary>
        private void SetSearchText()
        {
            if (LvwListSelectedItem == null)
                return;
            string txt = string.Empty;
            if (CmbSearchBySelectedIndex == 0)
                txt = LvwListSelectedItem.Name;
            else if (CmbSearchBySelectedIndex == 1)
                txt = LvwListSelectedItem.Formula;
            else if (CmbSearchBySelectedIndex == 2)
                txt = LvwListSelectedItem.ID;
            else if (CmbSearchBySelectedIndex == 3)
                txt = LvwListSelectedItem.Synonym;

            if (txt != null && !txt.Equals(SearchText, StringComparison.OrdinalIgnoreCase))
                SearchText = txt;
        }

        /// <summary>
        /// Shows the current property's equations in the varying grid, with row i + 1 holding
        /// equation i. Temperatures appear only above 0 and coefficients only when not 0. The key
        /// appears only when one of the first five coefficients is not 0, and sixth to eighth
        /// coefficients are never shown.
        /// </summary>
        private void AssignEq()
        {
            int nProp = 0;
            int nUOM = 0;
            IATVArray[] EqTempA = new IATVArray[2];
            IATVArray EqKeyA = null;
            IATVArray[] EqCoefA = new IATVArray[5];
            bool lDirtyStatus = false;

            nProp = _mCrntProp;
            // The +2 makes nUOM - 1 below equal the display index plus one, the form mBjUom
            // expects.
            nUOM = UomQuantitySelectedIndex + 2;

            LblUomText = this.mBjUom(nUOM - 1, _mVarUom[nProp]);
            EqTempA[0] = this._utiltiesApp.Arrays["EqTempLow"];
            EqTempA[1] = this._utiltiesApp.Arrays["EqTempHi"];

            EqTempA[0].Uom = this.mBjUom(nUOM - 1, (int)PropertyUnit.Temperature);
            EqTempA[1].Uom = this.mBjUom(nUOM - 1, (int)PropertyUnit.Temperature);
            EqKeyA = this._utiltiesApp.Arrays["EqKey"];
            EqCoefA[0] = this._utiltiesApp.Arrays["EqC1"];
            EqCoefA[1] = this._utiltiesApp.Arrays["EqC2"];
            EqCoefA[2] = this._utiltiesApp.Arrays["EqC3"];
            EqCoefA[3] = this._utiltiesApp.Arrays["EqC4"];
            EqCoefA[4] = this._utiltiesApp.Arrays["EqC5"];

            // Clearing the arrays must not count as a user edit, so the dirty flag is restored
            // afterwards.
            lDirtyStatus = this._utiltiesApp.IsDirty;
            EqTempA[0].Clear(false, false);
            EqTempA[1].Clear(false, false);
            EqKeyA.Clear(false, false);
            EqCoefA[0].Clear(false, false);
            EqCoefA[1].Clear(false, false);
            EqCoefA[2].Clear(false, false);
            EqCoefA[3].Clear(false, false);
            EqCoefA[4].Clear(false, false);
            _utiltiesApp.IsDirty = lDirtyStatus;

            int i = 0;
            int j = 0;

            for (i = 0; i < this._mCrntCompData.EqData[nProp - 1].NumEq; i++)
            {
                tagOneEqData tmpData = this._mCrntCompData.EqData[nProp - 1].dat[i];
                if (tmpData.Temp[0] > 0)
                    EqTempA[0].SetField(tmpData.Temp[0].ToString(), (short)(i + 1));

                if (tmpData.Temp[1] > 0)
                    EqTempA[1].SetField(tmpData.Temp[1].ToString(), (short)(i + 1));

                if (tmpData.Coef[0] != 0 || tmpData.Coef[1] != 0 || tmpData.Coef[2] != 0 || tmpData.Coef[3] != 0 || tmpData.Coef[4] != 0)
                {
                    if (tmpData.EqKey >= 0)
                        EqKeyA.SetField(tmpData.EqKey.ToString(), (short)(i + 1));

                    for (j = 0; j < 5; j++)
                    {
                        if (tmpData.Coef[j] != 0)
                            EqCoefA[j].SetField(tmpData.Coef[j].ToString(), (short)(i + 1));
                    }
                }
            }
            this.GrdVaryVM.SetData();
        }

        /// <summary>
        /// Reads up to five grid rows back into property nProp's chain. Rows with any value count
        /// and are packed together, so filled rows 1 and 3 become equations 1 and 2. With a
        /// two-equation chain and 100 records, a filled third row gets record 101 and equation 2's
        /// NextEntry becomes 101. A temperature or key that fails to parse becomes 0; a bad
        /// coefficient makes float.Parse throw.
        /// </summary>
        private void PutEq(int nProp)
        {

            IATVArray[] EqTempA = new IATVArray[2];
            IATVArray EqKeyA = null;
            IATVArray[] EqCoefA = new IATVArray[5];


            EqTempA[0] = this._utiltiesApp.Arrays["EqTempLow"];
            EqTempA[1] = this._utiltiesApp.Arrays["EqTempHi"];
            EqKeyA = this._utiltiesApp.Arrays["EqKey"];
            EqCoefA[0] = this._utiltiesApp.Arrays["EqC1"];
            EqCoefA[1] = this._utiltiesApp.Arrays["EqC2"];
            EqCoefA[2] = this._utiltiesApp.Arrays["EqC3"];
            EqCoefA[3] = this._utiltiesApp.Arrays["EqC4"];
            EqCoefA[4] = this._utiltiesApp.Arrays["EqC5"];

            int i = 0;
            int nEqCount = 0;
            for (short nArray = 1; nArray <= 5; nArray++)
            {
                if (!string.IsNullOrEmpty(EqTempA[0].get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqTempA[1].get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqKeyA.get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqCoefA[0].get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqCoefA[1].get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqCoefA[2].get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqCoefA[3].get_szValues(nArray)) ||
                    !string.IsNullOrEmpty(EqCoefA[4].get_szValues(nArray)))
                {
                    nEqCount = nEqCount + 1;
                    // A row beyond the current chain length gets a new, empty record at the end of the
                    // equation file. It is linked either from FixData.Entry (first equation) or
                    // from the previous equation's NextEntry.
                    if (nEqCount > _mCrntCompData.EqData[nProp - 1].NumEq)
                    {
                        _mNumOfEqRecs = _mNumOfEqRecs + 1;

                        if (nEqCount == 1)
                            _mCrntCompData.FixData.Entry[nProp - 1] = (int)_mNumOfEqRecs;
                        else
                            _mCrntCompData.EqData[nProp - 1].dat[nEqCount - 2].NextEntry = (short)_mNumOfEqRecs;

                        _mCrntCompData.EqData[nProp - 1].NumEq = (short)nEqCount;
                        _mCrntCompData.EqData[nProp - 1].dat[nEqCount - 1] = new tagOneEqData();
                    }

                    tagOneEqData tmpData = _mCrntCompData.EqData[nProp - 1].dat[nEqCount - 1];

                    float.TryParse(EqTempA[0].get_szValues(nArray), out tmpData.Temp[0]);
                    float.TryParse(EqTempA[1].get_szValues(nArray), out tmpData.Temp[1]);
                    int.TryParse(EqKeyA.get_szValues(nArray), out tmpData.EqKey);
                    for (i = 0; i < 5; i++)
                    {
                        object strArrayValues = EqCoefA[i].get_szValues(nArray);
                        if (!string.IsNullOrEmpty(strArrayValues.ToString()))
                        {
                            tmpData.Coef[i] = float.Parse(strArrayValues.ToString());
                        }
                        else
                            tmpData.Coef[i] = 0;
                    }

                }
            }
            // When the user has cleared rows, the chain is cut after the last kept equation. If
            // every row was cleared (nEqCount == 0), the property's head pointer is reset to 0.
            if (nEqCount < _mCrntCompData.EqData[nProp - 1].NumEq)
            {
                // When three equations are cut to one, k = 1 and k = 2 clear the links in slots 0
                // and 1, so the chain ends after the first equation.
                for (int k = nEqCount; k <= _mCrntCompData.EqData[nProp - 1].NumEq - 1; k++)
                {
                    if (k == 0)
                        _mCrntCompData.FixData.Entry[nProp - 1] = 0;
                    else
                        _mCrntCompData.EqData[nProp - 1].dat[k - 1].NextEntry = 0;
                }

                _mCrntCompData.EqData[nProp - 1].NumEq = (short)nEqCount;
            }

        }

        /// <summary>
        /// Gives each non-empty slot among the first five of every property a fresh record number
        /// past _mNumOfEqRecs and links the slots in order. With 100 records and a two-equation
        /// property 1, Entry[0] becomes 101, slot 0's NextEntry 102, and the next property
        /// continues at 103. A slot counts when a temperature or one of its first five coefficients
        /// is not 0.
        /// </summary>
        private void ReAssignEntry()
        {
            int i = 0;
            int j = 0;
            int nEqCount = 0;

            for (i = 0; i < 13; i++)
            {
                nEqCount = 0;
                for (j = 0; j < 5; j++)
                {
                    tagOneEqData tmpData = _mCrntCompData.EqData[i].dat[j];
                    if (tmpData.Temp[0] != 0 || tmpData.Temp[1] != 0 || tmpData.Coef[0] != 0 || tmpData.Coef[1] != 0 ||
                        tmpData.Coef[2] != 0 || tmpData.Coef[3] != 0 || tmpData.Coef[4] != 0)
                    {
                        nEqCount = nEqCount + 1;
                        _mNumOfEqRecs = _mNumOfEqRecs + 1;

                        if (nEqCount == 1)
                            _mCrntCompData.FixData.Entry[i] = (int)_mNumOfEqRecs;
                        else
                            _mCrntCompData.EqData[i].dat[nEqCount - 2].NextEntry = (short)_mNumOfEqRecs;

                        _mCrntCompData.EqData[i].NumEq = (short)nEqCount;
                    }
                }
            }
        }

        /// <summary>
        /// Converts all of CompData's equations between database units and the display system
        /// _mCrntUom: From after reading, To before writing. Temperatures are scaled by rFactor,
        /// which is 1.8 toward a US display, 0.5555556 back, and 1 otherwise. When both unit
        /// indexes match, nothing changes. Negative temperatures, keys below 0 and equations with
        /// five zero coefficients are left as they are.
        /// </summary>
        private void ConvertEq(int nDir, ref tagCompData CompData)
        {
            float nValue = 0;
            float rFactor = 0;
            int nFrom = 0;
            int nTo = 0;
            if (nDir == (int)ChemDBMaintenanceContvertEqIndex.From)
            {
                nFrom = (int)ChemDBMaintenanceUOMQuantityIndex.US + 1;
                nTo = _mCrntUom;
                if (nTo == (int)ChemDBMaintenanceUOMQuantityIndex.US)
                    rFactor = 1.8f;
                else
                    rFactor = 1.0f;
            }
            else // * To database
            {
                nFrom = _mCrntUom;
                nTo = (int)ChemDBMaintenanceUOMQuantityIndex.US + 1;
                if (nFrom == (int)ChemDBMaintenanceUOMQuantityIndex.US)
                    rFactor = 0.5555556f;
                else
                    rFactor = 1.0f;
            }

            // For From the source index is US + 1, so a display index equal to that needs no
            // conversion.
            if (nFrom == nTo)
                return;

            int i = 0;
            int j = 0;
            int k = 0;


            for (i = 0; i < 13; i++)
            {
                // A _mVarUom entry of 0 marks a property without a convertible unit.
                if (_mVarUom[i + 1] != 0)
                {
                    for (j = 0; j < CompData.EqData[i].NumEq; j++)
                    {
                        tagOneEqData tmpData = CompData.EqData[i].dat[j];
                        if (tmpData.Temp[0] >= 0)
                            tmpData.Temp[0] = tmpData.Temp[0] * rFactor;

                        if (tmpData.Temp[1] >= 0)
                            tmpData.Temp[1] = tmpData.Temp[1] * rFactor;

                        if (tmpData.EqKey >= 0)
                        {
                            if (tmpData.Coef[0] != 0 || tmpData.Coef[1] != 0 || tmpData.Coef[2] != 0 || tmpData.Coef[3] != 0 || tmpData.Coef[4] != 0)
                            {
                                nValue = 1;
                                // nValue is the property's conversion factor: a value of 1.0 in
                                // the from-system unit, read back in the to-system unit.
                                IATVScalar PQValue = this._utiltiesApp.Scalars["PQBuff"];
                                PQValue.VType = this.mBjUom(0, _mVarUom[i + 1]);
                                PQValue.set_Value("", 1.0);
                                PQValue.Uom = this.mBjUom(nFrom + 1, _mVarUom[i + 1]);

                                nValue = float.Parse((PQValue.get_Value(this.mBjUom(nTo + 1, _mVarUom[i + 1])).ToString()));

                                // Each key scales its coefficients by its own rule using nValue
                                // and rFactor, and unlisted keys keep their coefficients. For
                                // TendTWCoefC1t with rFactor 1.8 and nValue 1, Coef[2] is
                                // multiplied by (1/1.8)^2, about 0.309.
                                switch (tmpData.EqKey)
                                {
                                    case (int)ChemDBMaintenanceEqIndex.TendTWCoefC1t:
                                        for (k = 0; k < 5; k++)
                                        {
                                            tmpData.Coef[k] = (float)(nValue * tmpData.Coef[k] * Math.Pow((1 / rFactor), k));
                                        }
                                        break;

                                    case (int)ChemDBMaintenanceEqIndex.EquilRExplE2byT2:
                                        // Coef[0] is a log10 term, so the factor nValue is added
                                        // as its logarithm. With nValue 10 and rFactor 1, Coef[0]
                                        // grows by exactly 1.
                                        tmpData.Coef[0] = (float)(System.Math.Log10(nValue) + tmpData.Coef[0] - tmpData.Coef[2] * System.Math.Log10(rFactor));
                                        tmpData.Coef[1] = tmpData.Coef[1] * rFactor;
                                        tmpData.Coef[3] = (float)(tmpData.Coef[3] * Math.Pow((1 / rFactor), tmpData.Coef[4]));
                                        break;


                                    case (int)ChemDBMaintenanceEqIndex.TendTExplE1byT:
                                        tmpData.Coef[0] = (float)(nValue * tmpData.Coef[0] * Math.Pow(1 / rFactor, tmpData.Coef[1]));
                                        tmpData.Coef[2] = tmpData.Coef[2] * rFactor;
                                        tmpData.Coef[3] = tmpData.Coef[3] * rFactor * rFactor;
                                        break;

                                    case (int)ChemDBMaintenanceEqIndex.DIPPRViscosityGas:
                                        tmpData.Coef[0] = nValue * tmpData.Coef[0];
                                        tmpData.Coef[1] = nValue * tmpData.Coef[1];
                                        tmpData.Coef[2] = (float)(tmpData.Coef[2] * Math.Pow(rFactor, tmpData.Coef[3]));

                                        break;
                                    case (int)ChemDBMaintenanceEqIndex.DIPPRViscosityLiquid:
                                        tmpData.Coef[0] = nValue * tmpData.Coef[0];
                                        tmpData.Coef[1] = (float)(nValue * tmpData.Coef[1] * rFactor);
                                        tmpData.Coef[2] = (float)(nValue * tmpData.Coef[2] * Math.Pow(rFactor, 3.0));
                                        tmpData.Coef[3] = (float)(nValue * tmpData.Coef[3] * Math.Pow(rFactor, 8.0));
                                        tmpData.Coef[4] = (float)(nValue * tmpData.Coef[4] * Math.Pow(rFactor, 9.0));
                                        break;

                                    case (int)ChemDBMaintenanceEqIndex.DIPPRSurfaceTension:
                                        tmpData.Coef[0] = nValue * tmpData.Coef[0];
                                        tmpData.Coef[2] = tmpData.Coef[2] * rFactor;
                                        break;

                                    case (int)ChemDBMaintenanceEqIndex.DIPPRWaxes:
                                        tmpData.Coef[0] = nValue * tmpData.Coef[0];
                                        break;
                                    case (int)ChemDBMaintenanceEqIndex.DIPPRThermalConductivityLiquidGas:
                                        tmpData.Coef[0] = nValue * tmpData.Coef[0];
                                        tmpData.Coef[1] = nValue * tmpData.Coef[1];
                                        tmpData.Coef[2] = tmpData.Coef[2] * rFactor;
                                        tmpData.Coef[3] = nValue * tmpData.Coef[3];
                                        tmpData.Coef[4] = tmpData.Coef[4] * rFactor;
                                        break;
                                    case (int)ChemDBMaintenanceEqIndex.DIPPRVaporPressure:
                                        tmpData.Coef[0] = tmpData.Coef[0] * rFactor;
                                        tmpData.Coef[1] = nValue * tmpData.Coef[1];
                                        tmpData.Coef[2] = tmpData.Coef[2] * rFactor;
                                        tmpData.Coef[3] = nValue * tmpData.Coef[3];
                                        break;
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Moves the grids back into _mCrntCompData and writes the record. Only the current
        /// property's equations come from the grid; other properties were read back by PutEq when
        /// the user left them with edits pending. The record is converted to database units for the
        /// write and back afterwards, so it stays in display units in memory.
        /// </summary>
        private void RestoreData()
        {
            PutValue("MolWt", 1, 0);

            PutValue("MolVol", 10, 29);

            PutValue("CrtTemp", 2, (int)PropertyUnit.Temperature);

            PutValue("CrtPress", 3, (int)PropertyUnit.Pressure);

            PutValue("CrtVol", 4, 29);

            PutValue("CrtComp", 5, 0);

            PutValue("MeltTemp", 6, (int)PropertyUnit.Temperature);

            PutValue("BoilTemp", 9, (int)PropertyUnit.Temperature);

            this.PutEq(_mCrntProp);

            ConvertEq((int)ChemDBMaintenanceContvertEqIndex.To, ref _mCrntCompData);

            this.SaveOneRecord(_mCrntRec);

            ConvertEq((int)ChemDBMaintenanceContvertEqIndex.From, ref _mCrntCompData);
        }

        /// <summary>
        /// Shows FixData.dat[nMapIndx - 1] in array vName, with 0 shown as empty. A Category 0
        /// array first gets the unit of display index SI + 1 and is converted to the display system
        /// when that is not SI. MolWt is rounded to five decimals, so 18.0152803 shows as 18.01528.
        /// </summary>
        private void AssignValue(string vName, int nMapIndx, int nUomIndx)
        {
            IATVArray tmpArray = null;
            double tmpD = 0;

            tmpArray = this._utiltiesApp.Arrays[vName];
            if (tmpArray == null) return;

            string pUOM = null;

            tmpD = this._mCrntCompData.FixData.dat[nMapIndx - 1].Value;

            if (tmpD == 0)
            {
                tmpArray.SetField("", 1);
            }
            else
            {
                if (vName == "MolWt")
                    tmpD = (double)decimal.Round(decimal.Parse(tmpD.ToString()), 5);
                tmpArray.SetField(Convert.ToString(tmpD), 1);
            }

            if (tmpArray.Category == 0)
            {
                tmpArray.Uom = this.mBjUom((int)ChemDBMaintenanceUOMQuantityIndex.SI+1, nUomIndx);

                if (UomQuantitySelectedIndex != (int)ChemDBMaintenanceUOMQuantityIndex.SI)
                {
                    pUOM = this.mBjUom(UomQuantitySelectedIndex + 1, nUomIndx);
                    if (!string.IsNullOrEmpty(tmpArray.get_szValues(1)))
                    {
                        short tmpShort = 1;
                        tmpArray.SetField(tmpArray.get_Values(tmpShort, pUOM).ToString(), tmpShort);
                    }

                    tmpArray.Uom = pUOM;
                }
            }
        }


        /// <summary>
        /// Does the reverse of AssignValue: an empty field stores 0. A Category 0 field is read in
        /// the unit of index SI + 1 when the record's system is not SI, and any other field is read
        /// as it stands.
        /// </summary>
        private void PutValue(string vName, int nMapIndx, int nUomIndx)
        {
            IATVArray tmpArray = null;
            tmpArray = this._utiltiesApp.Arrays[vName];
            if (tmpArray == null) return;

            if (string.IsNullOrEmpty(tmpArray.get_szValues(1)))
            {
                this._mCrntCompData.FixData.dat[nMapIndx - 1].Value = 0.0f;
                return;
            }

            string nUom = null;
            short nShort = 1;
            if (tmpArray.Category == 0 && _mCrntUom != (int)ChemDBMaintenanceUOMQuantityIndex.SI)
            {
                nUom = this.mBjUom((int)ChemDBMaintenanceUOMQuantityIndex.SI+1, nUomIndx);
                this._mCrntCompData.FixData.dat[nMapIndx - 1].Value = float.Parse(tmpArray.get_Values(nShort, nUom).ToString());
            }
            else
            {
                this._mCrntCompData.FixData.dat[nMapIndx - 1].Value = (float)tmpArray.get_Values(nShort, "");
            }
        }

        /// <summary>
        /// Saves the shown property's edits first, then maps the combo index to a property number
        /// that skips 8. Indexes 0-6 give 1-7 and 7-11 give 9-13, so "Viscosity - liquid" at index
        /// 7 is property 9.
        /// </summary>
        public void acmbVaryProperty_SelectionChanged(int newIndex)
        {
            if (_utiltiesApp.IsDirty)
            {
                PutEq(_mCrntProp);
            }

            if (newIndex >= 7)
            {
                _mCrntProp = newIndex + 2;
            }
            else
            {
                _mCrntProp = newIndex + 1;
            }
            _utiltiesApp.Scalars["TempVaryProperty"].set_Value("", _mCrntProp);


            AssignEq();
        }

        /// <summary>
        /// Enables the grids by the read-only flag of the chosen entry. Once a record has been
        /// shown, it writes pending index and record edits to the old databank's temp files before
        /// GetBjacDatabank switches _mFixName and _mVarName. It then reloads both files of the new
        /// databank and shows its first component.
        /// </summary>
        private void CmbDatabankSelectedChanged()
        {
            this.GrdFixVM.Enabled = !this._mFileReadOnly[this.CmbDatabankSelectedIndex];
            this.GrdIDSVM.Enabled = !this._mFileReadOnly[this.CmbDatabankSelectedIndex];
            this.GrdVaryVM.Enabled = !this._mFileReadOnly[this.CmbDatabankSelectedIndex];

            if (this._mCrntRec == 0)
                return;

            if (this._mChanged[2] && this._mCrntDatabank == (int)ChemicalDBType.User)
                this.SaveUserIndex();

            this.SaveCurrentData();

            this._mbUserInput = false;
            this.SearchText = "";


            this.GetBjacDatabank(this.CmbDatabankSelectedIndex + 1);

            // *** READ ONE RECORD OF FIXED DATA
            this.FixDataBinaryRead(this._mFixName);

            // *** READ ONE RECORD OF VARYING DATA
            this.ReadEqData(this._mVarName);
            // The count is reset to the new file's length, so new equations are numbered after its
            // last record.
            this._mNumOfEqRecs = this._AllEqData.Count;

            this._mCrntDatabank = this.CmbDatabankSelectedIndex + 1;

            if (this.LvwListSource.Count > 0)
                this.LvwListSelectedItem = this.LvwListSource[0];
            else
                this.LvwListSelectedItem = null;

            // Setting the index runs FillData through the setter. The explicit FillData below then
            // finds nothing dirty to save and loads the same item again.
            if (this._mCrntDatabank == (int)ChemicalDBType.BJAC)
                this.UomQuantitySelectedIndex = (int)ChemDBMaintenanceUOMQuantityIndex.US;

            if (this._mCrntDatabank == (int)ChemicalDBType.User)
                this.UomQuantitySelectedIndex = (int)ChemDBMaintenanceUOMQuantityIndex.US;

            this.FillData();

            this.SetSearchText();

            if (this._mHasCopy == true && this._mCrntDatabank == (int)ChemicalDBType.User)
                this._PasteEnabled = true;

            if (this._mCrntDatabank == (int)ChemicalDBType.User)
                this._AddEnabled = true;
            else
                this._AddEnabled = false;

            this._CopyEnabled = false;
            this._DeleteEnabled = false;
        }

        /// <summary>
        /// index is a 1-based databank number, and its flag is stored at index - 1. Setting true on
        /// a read-only databank still sets the flag, but it also shows a warning.
        /// </summary>
        private void SetDataChange(int index, bool bValue)
        {
            object response = default(object);
            if (bValue == false)
            {
                this._mChanged[index - 1] = bValue;
                return;
            }
            else
            {
                this._mChanged[index - 1] = bValue;
                if (this._mFileReadOnly[index - 1] == true)
                    Microsoft.VisualBasic.Interaction.MsgBox("The changes you have made can not be saved because the file is read only.", Microsoft.VisualBasic.MsgBoxStyle.Critical, response);
            }


        }



        /// <summary>
        /// Removes the selection and lowers _mUserMaxID by one, whichever ID was removed. It then
        /// shows data again without reading or saving a record.
        /// </summary>
        private void cmdDelete_Click()
        {
            this._mUserMaxID = this._mUserMaxID - 1;
            this.LvwListSource.Remove(this.LvwListSelectedItem);

            this._DeleteEnabled = false;
            this.FillData(false, false);

            this.SetDataChange((int)ChemicalDBType.User, true);
            this._UpdateEnabled = true;
        }

        /// <summary>
        /// Pastes by making _mCopyBuff itself the shown record, so later edits also change the
        /// buffer. Entries are reassigned both before and after the display conversion.
        /// </summary>
        private void cmdPaste_Click(object eventSender, System.EventArgs eventArgs)
        {
            this._mCrntCompData = this._mCopyBuff;
            this.ReAssignEntry();

            this.AssignValue("MolWt", 1, 0);

            this.AssignValue("MolVol", 10, 29);

            this.AssignValue("CrtTemp", 2, (int)PropertyUnit.Temperature);

            this.AssignValue("CrtPress", 3, (int)PropertyUnit.Pressure);

            this.AssignValue("CrtVol", 4, 29);

            this.AssignValue("CrtComp", 5, 0);

            this.AssignValue("MeltTemp", 6, (int)PropertyUnit.Temperature);

            this.AssignValue("BoilTemp", 9, (int)PropertyUnit.Temperature);

      
            this.GrdFixVM.SetData();

            this.ConvertEq((int)ChemDBMaintenanceContvertEqIndex.From, ref _mCrntCompData);
            this.AssignEq();

            this.ReAssignEntry();

            this._utiltiesApp.IsDirty = true;

            SetDataChange(this._mCrntDatabank, true);
            this._UpdateEnabled = true;
        }

        /// <summary>
        /// Writes the shown record only when one is loaded and the app is dirty, and marks the
        /// current databank changed so Update is offered.
        /// </summary>
        private void SaveCurrentData()
        {
            if (_mCrntRec > 0)
            {
                if (_utiltiesApp.IsDirty)
                {
                    this.SetDataChange(this._mCrntDatabank, true);
                    this._UpdateEnabled = true;

                    this.RestoreData();
                }
            }
        }

        /// <summary>
        /// When true, lvwList_SelectedItemChanged leaves SearchText as the user typed it.
        /// </summary>
        public bool UserInputSearchTxt { get; set; }

        #region Event Handler

        private void grdFixVM_DataChanged(string varName)
        {
            SetDataChange(this._mCrntDatabank, true);
            this._UpdateEnabled = true;
            this._utiltiesApp.IsDirty = true;
        }

        /// <summary>
        /// Copies identity edits into the selected list item so SaveUserIndex writes them. It does
        /// not set the dirty flag, so these edits alone do not make SaveCurrentData write the
        /// record.
        /// </summary>
        private void grdIDSVM_DataChanged(string varName)
        {
            string newValue = null;
            newValue = this._utiltiesApp.Arrays[varName].get_szValues(1);
            switch (varName)
            {
                case "CompName":
                    LvwListSelectedItem.Name = newValue;
                    break;
                case "CompSynonym":
                    LvwListSelectedItem.Synonym = newValue;
                    break;
                case "CompFormula":
                    LvwListSelectedItem.Formula = newValue;
                    break;
            }
            SetDataChange(this._mCrntDatabank, true);
            this._UpdateEnabled = true;
        }

        private void grdVaryVM_DataChanged(string varName)
        {
            SetDataChange(this._mCrntDatabank, true);
            this._UpdateEnabled = true;
            this._utiltiesApp.IsDirty = true;
        }

        /// <summary>
        /// Re-reads the equation file so records written by earlier saves are in _AllEqData.
        /// FillData then saves the shown record and loads the newly selected one. Delete is offered
        /// only in the User databank with more than one component.
        /// </summary>
        public void lvwList_SelectedItemChanged()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            this.ReadEqData(this._mVarName);

            this.FillData(true, true);
            if (!UserInputSearchTxt)
                SetSearchText();

            if (this.LvwListSource.Count > 1 && this._mCrntDatabank == (int)ChemicalDBType.User)
                this._DeleteEnabled = true;

            this._CopyEnabled = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        #endregion

        /// <summary>
        /// Replaces any old temp copy with a fresh copy of each databank file from the customized
        /// folder and sets it to Normal, so a read-only source still gives a writable copy. Only
        /// the user index has a temp copy; GetEntry reads the other two indexes from the customized
        /// folder.
        /// </summary>
        private void CreateTempFile()
        {
            //Create temp file from user chemical database file
            if (File.Exists(UserTempPath))
            {
                File.Delete(UserTempPath);
                File.Copy(this.UserPath, this.UserTempPath);


            }
            else
            {
                File.Copy(this.UserPath, this.UserTempPath);
            }
            File.SetAttributes(UserTempPath, FileAttributes.Normal);

            //Create temp file from BJAC chemical database file
            if (File.Exists(BjacTempPath))
            {

                File.Delete(BjacTempPath);
                File.Copy(this.BjacPath, this.BjacTempPath);


            }
            else
            {
                File.Copy(this.BjacPath, this.BjacTempPath);
            }
            File.SetAttributes(BjacTempPath, FileAttributes.Normal);

            //Create temp file from standard chemical database file
            if (File.Exists(StandardTempPath))
            {
                File.Delete(StandardTempPath);
                File.Copy(this.StandardPath, this.StandardTempPath);
            }
            else
            {
                File.Copy(this.StandardPath, this.StandardTempPath);
            }
            File.SetAttributes(StandardTempPath, FileAttributes.Normal);


            //Create temp file from user chemical database index file
            if (File.Exists(UserEQTempPath))
            {

                File.Delete(UserEQTempPath);
                File.Copy(this.UserEQPath, this.UserEQTempPath);


            }
            else
            {
                File.Copy(this.UserEQPath, this.UserEQTempPath);
            }
            File.SetAttributes(UserEQTempPath, FileAttributes.Normal);

            //Create temp file from BJAC chemical database index file
            if (File.Exists(BjacEQTempPath))
            {

                File.Delete(BjacEQTempPath);
                File.Copy(this.BjacEQPath, this.BjacEQTempPath);


            }
            else
            {
                File.Copy(this.BjacEQPath, this.BjacEQTempPath);
            }
            File.SetAttributes(BjacEQTempPath, FileAttributes.Normal);

            //Create temp file from standard chemical database index file
            if (File.Exists(StandardEQTempPath))
            {
                File.Delete(StandardEQTempPath);
                File.Copy(this.StandardEQPath, this.StandardEQTempPath);
            }
            else
            {
                File.Copy(this.StandardEQPath, this.StandardEQTempPath);
            }
            File.SetAttributes(StandardEQTempPath, FileAttributes.Normal);

            //Create temp file from user chemical database index file
            if (File.Exists(UserIDTempPath))
            {
                File.Delete(UserIDTempPath);
                File.Copy(this.UserIDPath, this.UserIDTempPath);
            }
            else
            {
                File.Copy(this.UserIDPath, this.UserIDTempPath);

            }
            File.SetAttributes(UserIDTempPath, FileAttributes.Normal);

        }

        /// <summary>
        /// Calls CopyOrgFile for all nine files even after a failure, so every problem shows its
        /// own message. Returns false if any one of them failed.
        /// </summary>
        private bool CheckDatabank()
        {
            bool bIsValid = true;
            string srcPath = Path.Combine(_atvServer.GetPath(), "DAT\\PDA\\");

            if (!CopyOrgFile(srcPath, "D_IDBJAC.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_VABJAC.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_FXBJAC.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_IDDIPP.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_VADIPP.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_FXDIPP.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_IDPRIV.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_VAPRIV.PDA"))
                bIsValid = false;

            if (!CopyOrgFile(srcPath, "D_FXPRIV.PDA"))
                bIsValid = false;

            return bIsValid;
        }

        /// <summary>
        /// Copies sFile from srcPath into the customized folder when no copy is there yet. It
        /// returns false silently when the source file is missing, and with a message on
        /// IOException. Other exceptions propagate to the caller.
        /// </summary>
        private bool CopyOrgFile(string srcPath, string sFile)
        {
            bool bRes = true;

            if (!File.Exists(Path.Combine(srcPath, sFile)))
                return false;

            string cusFile = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, sFile);

            try
            {
                if (!File.Exists(cusFile))
                {
                    File.Copy(Path.Combine(srcPath, sFile), cusFile);
                    File.SetAttributes(cusFile, System.IO.FileAttributes.Normal);
                }

            }
            catch (IOException ex)
            {
                Interaction.MsgBox("Error occurred while accessing " + Path.Combine(srcPath, sFile) + "!" + "\r\n" + "Please make sure the file exists." + "\r\n" + ex.Message, MsgBoxStyle.Critical, null);
                bRes = false;
                return bRes;
            }
            return bRes;
        }

        /// <summary>
        /// Makes the current Windows user the owner of path, through its access control. Nothing
        /// happens unless a file exists there.
        /// </summary>
        private void SetRightsToOwner(string path)
        {
            if (File.Exists(path))
            {


                DirectorySecurity dSecurity = new DirectoryInfo(path).GetAccessControl();
                dSecurity.SetOwner(WindowsIdentity.GetCurrent().User);

                Directory.SetAccessControl(path, dSecurity);
            }

        }

        /// <summary>
        /// Each databank has a fixed-data file, an equation file and an index file with the same
        /// names in both folders. BJAC and standard indexes have no path here; GetEntry builds them
        /// from the customized folder directly.
        /// </summary>
        private void SetUpPaths()
        {
            this.UserPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_FXPRIV.PDA");
            this.BjacPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_FXBJAC.PDA");
            this.StandardPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_FXDIPP.PDA");

            this.UserEQPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_VAPRIV.PDA");
            this.BjacEQPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_VABJAC.PDA");
            this.StandardEQPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_VADIPP.PDA");

            this.UserIDPath = Path.Combine(ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder, "D_IDPRIV.PDA");

            this.UserTempPath = Path.Combine( _atvServer.GetTempPath().ToString(), "D_FXPRIV.PDA");
            this.BjacTempPath = Path.Combine(_atvServer.GetTempPath().ToString(), "D_FXBJAC.PDA");
            this.StandardTempPath = Path.Combine(_atvServer.GetTempPath().ToString(), "D_FXDIPP.PDA");

            this.UserEQTempPath = Path.Combine(_atvServer.GetTempPath().ToString(), "D_VAPRIV.PDA");
            this.BjacEQTempPath = Path.Combine(_atvServer.GetTempPath().ToString(), "D_VABJAC.PDA");
            this.StandardEQTempPath = Path.Combine(_atvServer.GetTempPath().ToString(), "D_VADIPP.PDA");
            this.UserIDTempPath = Path.Combine(_atvServer.GetTempPath().ToString(), "D_IDPRIV.PDA");


        }

        #endregion

        /// <summary>
        /// Add component command
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    // The command is created once, and its CanExecute asks CanAddExcecute each
                    // time.
                    _AddCommand = new RelayCommand(param => AddExecute(param), param => CanAddExcecute(param));
                }
                return _AddCommand;
            }
        }

        /// <summary>
        /// Adds the typed name unless a component already has exactly that name, compared
        /// case-sensitively.
        /// </summary>
        private void AddExecute(object obj)
        {
            AddNewComponentDialog dialog = new AddNewComponentDialog();
            if (dialog.ShowDialog().Value)
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                if (!IsAlreadyExisted(dialog.NewName))
                {
                    AddNewComponent(dialog.NewName);
                }
                Mouse.OverrideCursor = null;
            }                       
        }

        private bool CanAddExcecute(object obj)
        {
            // Combo index 2 is the User entry, the only databank that accepts new components.
            if (this.CmbDatabankSelectedIndex == 2)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison. On a match it warns and returns true.
        /// </summary>
        internal bool IsAlreadyExisted(string sNewName)
        {

            if (LvwListSource.Where<ComponentInfo>(p => p.Name == sNewName).FirstOrDefault() != null)
            {
                MessageBox.Show("The specified component " + sNewName + " already exists. Please type a different name.", "EDR", MessageBoxButton.OK, MessageBoxImage.Warning);
                return true;
            }
            return false;
        }

        /// <summary>
        /// With _mUserMaxID at 41, the new component gets ID U42 and record 42. Its fixed data will
        /// go to byte 41 * 184 = 7544 of the temp file, and because 42 is past the loaded count,
        /// SaveOneRecord re-reads both files afterwards. The dirty flag makes the next save write
        /// the empty record.
        /// </summary>
        internal void AddNewComponent(string sNewName)
        {
            this._mUserMaxID = this._mUserMaxID + 1;

            ComponentInfo item = new ComponentInfo();
            item.ID = "U" + this._mUserMaxID;
            item.Name = sNewName;
            item.Synonym = sNewName;
            item.EntryInfo = (int)this._mUserMaxID;
            this.LvwListSource.Add(item);

            // Edits of the shown component are saved first; the new one starts empty.
            SaveCurrentData();
            _mCrntCompData = new tagCompData();
            LvwListSelectedItem = item;
            this.SaveUserIndex();
            FillData(false, false);

            SetDataChange((int)ChemicalDBType.User, true);
            this._UpdateEnabled = true;
            this._utiltiesApp.IsDirty = true;
        }

        /// <summary>
        /// Copy a component command
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (_CopyCommand == null)
                {
                    _CopyCommand = new RelayCommand(param => CopyExcecute(param), param => CanCopyExcecute(param));
                }
                return _CopyCommand;
            }
        }

        /// <summary>
        /// Copies value by value into target's existing objects instead of sharing them, so later
        /// edits to one leave the other alone. All 8 slots of every property are copied, including
        /// unused ones. Returns target.
        /// </summary>
        private tagCompData CopyData(tagCompData target, tagCompData source)
        {
            for (int i = 0; i < source.FixData.dat.Length; i++)
            {
                target.FixData.dat[i].Value = source.FixData.dat[i].Value;
                target.FixData.dat[i].Code = source.FixData.dat[i].Code;
            }
            target.FixData.Dummy = source.FixData.Dummy;
            for (int i = 0; i < source.FixData.Entry.Length; i++)
            {
                target.FixData.Entry[i] = source.FixData.Entry[i];
            }

            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    for (int k = 0; k < 8; k++)
                        target.EqData[i].dat[j].Coef[k] = source.EqData[i].dat[j].Coef[k];

                    for (int k = 0; k < 2; k++)
                        target.EqData[i].dat[j].Temp[k] = source.EqData[i].dat[j].Temp[k];

                    target.EqData[i].dat[j].EqKey = source.EqData[i].dat[j].EqKey;
                    target.EqData[i].dat[j].NextEntry = source.EqData[i].dat[j].NextEntry;

                }
                target.EqData[i].NumEq = source.EqData[i].NumEq;
            }
            return target;
        }

        /// <summary>
        /// Copies the shown record into _mCopyBuff and converts it to database units while NumEq
        /// still gives the chain lengths. Only then are the links cleared. The dirty flag is kept
        /// as it was, since copying changes nothing on file.
        /// </summary>
        private void CopyExcecute(object obj)
        {
            bool lDirtyStatus = false;
            lDirtyStatus = this._utiltiesApp.IsDirty;

            _mCopyBuff = CopyData(_mCopyBuff, _mCrntCompData);
            
            ConvertEq((int)ChemDBMaintenanceContvertEqIndex.To, ref _mCopyBuff);

            int i = 0;
            int j = 0;
            // All entry links are cleared because they point into the source databank's equation
            // file. ReAssignEntry gives the pasted record new links in the target file.
            // Slots beyond a chain hold no equation of this component, so they are emptied.
            for (i = 0; i < 13; i++)
            {
                _mCopyBuff.FixData.Entry[i] = 0;
                for (j = 0; j < 8; j++)
                {
                    if (j >= _mCopyBuff.EqData[i].NumEq)
                        _mCopyBuff.EqData[i].dat[j] = new tagOneEqData();
                    _mCopyBuff.EqData[i].dat[j].NextEntry = 0;
                }
                _mCopyBuff.EqData[i].NumEq = 0;
            }

            _mHasCopy = true;
            if (_mCrntDatabank == (int)ChemicalDBType.User)
                this._PasteEnabled = true;

            _utiltiesApp.IsDirty = lDirtyStatus;

            _canPaste = true;
        }

        private bool CanCopyExcecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Paste a component command
        /// </summary>
        public ICommand PasteCommand
        {
            get
            {
                if (_PasteCommand == null)
                {
                    _PasteCommand = new RelayCommand(param => PasteExcecute(param), param => CanPasteExcecute(param));
                }
                return _PasteCommand;
            }
        }

        /// <summary>
        /// Copies the buffer into the shown record's objects, whose FixData may be the _AllFixData
        /// entry itself. It then gives the equations new record numbers, shows the record in
        /// display units and marks it dirty. _mHasPasted makes the following save re-read both
        /// files.
        /// </summary>
        private void PasteExcecute(object obj)
        {
            this._mHasPasted = true;
            this._mCrntCompData = CopyData(this._mCrntCompData, this._mCopyBuff);
            this.ReAssignEntry();

            this.AssignValue("MolWt", 1, 0);

            this.AssignValue("MolVol", 10, 29);

            this.AssignValue("CrtTemp", 2, (int)PropertyUnit.Temperature);

            this.AssignValue("CrtPress", 3, (int)PropertyUnit.Pressure);

            this.AssignValue("CrtVol", 4, 29);

            this.AssignValue("CrtComp", 5, 0);

            this.AssignValue("MeltTemp", 6, (int)PropertyUnit.Temperature);

            this.AssignValue("BoilTemp", 9, (int)PropertyUnit.Temperature);


            this.GrdFixVM.SetData();

            this.ConvertEq((int)ChemDBMaintenanceContvertEqIndex.From, ref _mCrntCompData);
            this.AssignEq();


            this._utiltiesApp.IsDirty = true;

            SetDataChange(this._mCrntDatabank, true);
            this._UpdateEnabled = true;

        }

        private bool CanPasteExcecute(object obj)
        {
            // Paste needs the User entry and an earlier copy.
            if (this.CmbDatabankSelectedIndex == 2 && _canPaste)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Delete a component command
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    _DeleteCommand = new RelayCommand(param => DeleteExcecute(param), param => CanDeleteExcecute(param));
                }
                return _DeleteCommand;
            }
        }

        /// <summary>
        /// Removes only the index entry; the record's data stays in the binary files. When the
        /// removed ID holds the highest number, _mUserMaxID drops, so the next added component
        /// reuses that ID and record number. Deleting U42 with maximum 42 makes the next one U42
        /// again, written over the old record 42.
        /// </summary>
        private void DeleteExcecute(object obj)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            ComponentInfo deletedItem = LvwListSelectedItem;

            string nbrText = deletedItem.ID;
            // Takes the number after the first character, so "U42" gives 42.
            int deletedNbr = int.Parse(nbrText.Substring(1, nbrText.Length - 1));
            if (_mUserMaxID == deletedNbr)
                _mUserMaxID = _mUserMaxID - 1;

            LvwListSource.Remove(deletedItem);

            if (LvwListSource.Count > 0)
                LvwListSelectedItem = LvwListSource[0];
            else
                LvwListSelectedItem = null;

            SaveUserIndex();
            SetDataChange((int)ChemicalDBType.User, true);
            this._UpdateEnabled = true;

            Mouse.OverrideCursor = null;
        }

        private bool CanDeleteExcecute(object obj)
        {
            // Needs the User entry, list focus and at least two components, so the list is never
            // emptied.
            if (this.CmbDatabankSelectedIndex == 2 && LvwFocus && LvwListSource.Count > 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Update all changes about chemical databank command
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                {
                    _UpdateCommand = new RelayCommand(param => UpdateExcecute(param), param => CanUpdateExcecute(param));
                }
                return _UpdateCommand;
            }
        }

        /// <summary>
        /// Writes pending index and record edits into the temp files, then copies all seven temp
        /// files over the customized-folder files.
        /// </summary>
        private void UpdateExcecute(object obj)
        {
            if (_mCrntDatabank == (int)ChemicalDBType.User)
                SaveUserIndex();

            SaveCurrentData();

            _UpdateEnabled = false;
            _utiltiesApp.IsDirty = false;

            //Copy the temp files back to the databank files
            string[] orgPaths = new string[] { UserPath, BjacPath, StandardPath, UserEQPath, BjacEQPath, StandardEQPath, UserIDPath };
            string[] tempPaths = new string[] { UserTempPath, BjacTempPath, StandardTempPath, UserEQTempPath, BjacEQTempPath, StandardEQTempPath, UserIDTempPath };
            // The two arrays are paired by position, so their orders must match.
            for (int i = 0; i < orgPaths.Length; i++)
                UpdateDatabank(orgPaths[i], tempPaths[i]);
        }

        /// <summary>
        /// Replaces path with tempPath only when both the temp copy and the user index in the
        /// customized folder exist. The read-only attribute is cleared first so that the delete
        /// succeeds.
        /// </summary>
        private void UpdateDatabank(string path, string tempPath)
        {
            // User databank
            if (File.Exists(tempPath) && File.Exists(UserIDPath))
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                File.Copy(tempPath, path);
                SetRightsToOwner(path);
            }
        }

        private bool CanUpdateExcecute(object obj)
        {
            return _UpdateEnabled;
        }

        /// <summary>
        /// Close form command
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new RelayCommand(param => CloseExcecute(param), param => CanCloseExcecute(param));
                }
                return _CloseCommand;
            }
        }

        /// <summary>
        /// Asks about saving only when Update is enabled; otherwise result stays None and the
        /// window closes without saving or deleting temp files. Yes saves everything, No deletes
        /// the temp copies, and Cancel keeps the window open and resets the guard.
        /// </summary>
        private void CloseExcecute(object obj)
        {
            if (_hasClosed) return;
            _hasClosed = true;
            MessageBoxResult result = MessageBoxResult.None;
            if (this._UpdateEnabled == true)
                result = MessageBox.Show("You have made changes to the database. Do you want to save the changes?", "EDR", MessageBoxButton.YesNoCancel,MessageBoxImage.Warning);

            if (result == MessageBoxResult.Yes)
                UpdateCommand.Execute(null);
            else if (result == MessageBoxResult.No)
            {
                if (File.Exists(UserTempPath))
                    File.Delete(UserTempPath);

                if (File.Exists(BjacTempPath))
                    File.Delete(BjacTempPath);

                if (File.Exists(StandardTempPath))
                    File.Delete(StandardTempPath);

                if (File.Exists(UserEQTempPath))
                    File.Delete(UserEQTempPath);

                if (File.Exists(BjacEQTempPath))
                    File.Delete(BjacEQTempPath);

                if (File.Exists(StandardEQTempPath))
                    File.Delete(StandardEQTempPath);

                if (File.Exists(UserIDTempPath))
                    File.Delete(UserIDTempPath);
            }

            if (result != MessageBoxResult.Cancel)
            {
                // CloseFormEvent is raised unless obj is the "Closing" string, which is compared
                // by reference.
                Close = true;
                //user closing
                //close
                if (obj != (object)"Closing")
                    CloseFormEvent();
            }
            else
            {
                _hasClosed = false;
            }

        }

        private bool CanCloseExcecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Curve Fitting command
        /// </summary>
        public ICommand CurveFittingCommand
        {
            get
            {
                if (_CurveFittingCommand == null)
                {
                    _CurveFittingCommand = new RelayCommand(param => CurveFittingExcecute(param), param => CanCurveFittingExcecute(param));
                }
                return _CurveFittingCommand;
            }
        }

        /// <summary>
        /// Opens curve fitting with the property's type name, the grid's temperature unit and the
        /// display unit. On success it writes the fitted equation at row GetNonEmptySize() + 1 of
        /// EqTempLow with key 0; with two rows filled, that is row 3. Only nonzero coefficients are
        /// written, and the row reaches _mCrntCompData when PutEq next runs.
        /// </summary>
        private void CurveFittingExcecute(object obj)
        {
            int nProp = 0;
            string nUom = null;
            string curUom = null;
            string BJProp = null;
            float[] eqTemp = new float[2];
            float[] eqCoef = new float[5];
            CurveFittingViewModel viewModel;
            nProp = _mCrntProp;
            nUom = _utiltiesApp.Arrays["EqTempLow"].Uom;
            curUom = this.mBjUom(UomQuantitySelectedIndex + 1, _mVarUom[nProp]);
            BJProp = this.mBjUom(0, _mVarUom[nProp]);

            viewModel = new CurveFittingViewModel(_atvServer, BJProp, nUom, curUom);
            CurveFittingDialog dialog = new CurveFittingDialog(viewModel);

            if (dialog.ShowDialog().Value && viewModel.GStatus == 1)
            {
                viewModel.GetResult(ref eqTemp, ref eqCoef);
                //put results in list

                IATVArray[] EqCoefA = new IATVArray[5];
                IATVArray EqKeyA = null;
                IATVArray[] EqTempA = new IATVArray[2];
                int i = default(int);
                int nCoef = default(int);

                EqTempA[0] = this._utiltiesApp.Arrays["EqTempLow"];
                EqTempA[1] = this._utiltiesApp.Arrays["EqTempHi"];
                EqKeyA = this._utiltiesApp.Arrays["EqKey"];
                EqCoefA[0] = this._utiltiesApp.Arrays["EqC1"];
                EqCoefA[1] = this._utiltiesApp.Arrays["EqC2"];
                EqCoefA[2] = this._utiltiesApp.Arrays["EqC3"];
                EqCoefA[3] = this._utiltiesApp.Arrays["EqC4"];
                EqCoefA[4] = this._utiltiesApp.Arrays["EqC5"];

                i = EqTempA[0].GetNonEmptySize() + 1;
                EqTempA[0].SetField(Convert.ToString(eqTemp[0]), (short)i);
                EqTempA[1].SetField(Convert.ToString(eqTemp[1]), (short)i);
                EqKeyA.SetField(Convert.ToString(0), (short)i);

                for (nCoef = 0; nCoef < 5; nCoef++)
                {
                    if (eqCoef[nCoef] != 0)
                        EqCoefA[nCoef].SetField(Convert.ToString(eqCoef[nCoef]), (short)i);
                }

                this._utiltiesApp.IsDirty = true;
                SetDataChange(this._mCrntDatabank, true);
                this._UpdateEnabled = true;

                this.GrdVaryVM.SetData();
            }
        }

        private bool CanCurveFittingExcecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Help equation command
        /// </summary>
        public ICommand HelpEquationCommand
        {
            get
            {
                if (_HelpEquationCommand == null)
                {
                    _HelpEquationCommand = new RelayCommand(param => HelpEquationExcecute(param), param => CanHelpEquationExcecute(param));
                }
                return _HelpEquationCommand;
            }
        }

        /// <summary>
        /// Shows the equation help dialog modally, with no effect on the data.
        /// </summary>
        private void HelpEquationExcecute(object obj)
        {
            HelpOnEquationDialog dialog = new HelpOnEquationDialog();
            dialog.ShowDialog();
        }

        private bool CanHelpEquationExcecute(object obj)
        {
            return true;
        }
    }
}
