/*
 * Backs a units-of-measure maintenance dialog that works directly on a UOM database file. It picks
 * which of six unit sets is the default, edits the default unit per physical-quantity category for
 * the three user sets, adds and removes user units in a category, and edits each unit's equivalent
 * value and decimal count. The constructor resolves the database path and fills the category
 * lists. Selecting a category or unit reads the "tbl"+category table, and each edit handler writes
 * its change back at once. OK stores only the default set in the configuration, reloads units and
 * publishes a view-closed event; Cancel only publishes the event.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Components.Configuration;
using DatabaseManager;
using BelneLia.EDR.Infrastructure.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace BelneLia.EDR.Components.UtilityForms.UnitsMaintenance
{
    /// <summary>
    /// Bound view model for the dialog; every property with a backing field raises PropertyChanged
    /// through Notify so bound controls refresh, while the plain auto-properties do not.
    /// </summary>
    public class frmCustUOMViewModel : ModelBase, INotifyPropertyChanged
    {
        #region call back functions

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so the binding
        /// gets the same RelayCommand instance on every read.
        /// </summary>
        public ICommand cmbDefaultSet_DropDownOpenedCommand
        {
            get
            {
                return _cmbDefaultSet_DropDownOpenedCommand ??
                    (_cmbDefaultSet_DropDownOpenedCommand = new RelayCommand((param) => cmbDefaultSet_DropDownOpened()));
            }
        }

        public ICommand btnOK_Command
        {
            get
            {
                return _btnOK_Command ??
                    (_btnOK_Command = new RelayCommand((param) => btnOK_Click()));
            }
        }

        public ICommand btnCancel_Command
        {
            get
            {
                return _btnCancel_Command ??
                    (_btnCancel_Command = new RelayCommand((param) => btnCancel_Click()));
            }
        }

        public ICommand cmdAdd_Command
        {
            get
            {
                return _cmdAdd_Command ??
                    (_cmdAdd_Command = new RelayCommand((param) => cmdAdd_Click()));
            }
        }

        public ICommand cmdRemove_Command
        {
            get
            {
                return _cmdRemove_Command ??
                    (_cmdRemove_Command = new RelayCommand((param) => cmdRemove_Click()));
            }
        }

        /// <summary>
        /// The bound parameter is the chosen category name; it is passed on unchanged to the
        /// handler, which ignores anything that is not a non-empty string.
        /// </summary>
        public ICommand dbcCategory_SelectionChangedCommand
        {
            get
            {
                return _dbcCategory_SelectionChangedCommand ??
                    (_dbcCategory_SelectionChangedCommand = new RelayCommand((param) => dbcCategory_SelectionChanged(param)));
            }
        }

        /// <summary>
        /// The parameter is the label of the default-unit combo that closed ("US", "SI", "Metric",
        /// "Set1", "Set2" or "Set3"), which the handler maps to a database column.
        /// </summary>
        public ICommand dbcDefault_DropDownClosedCommand
        {
            get
            {
                return _dbcDefault_DropDownClosedCommand ??
                    (_dbcDefault_DropDownClosedCommand = new RelayCommand((param) => dbcDefault_DropDownClosed(param)));
            }
        }

        public ICommand dbcUnitLB_SelectionChangedCommand
        {
            get
            {
                return _dbcUnitLB_SelectionChangedCommand ??
                    (_dbcUnitLB_SelectionChangedCommand = new RelayCommand((param) => dbcUnitLB_SelectionChanged(param)));
            }
        }

        public ICommand dblCategory_SelectionChangedCommand
        {
            get
            {
                return _dblCategory_SelectionChangedCommand ??
                    (_dblCategory_SelectionChangedCommand = new RelayCommand((param) => dblCategory_SelectionChanged(param)));
            }
        }

        public ICommand txtEqu_KeyUpCommand
        {
            get
            {
                return _txtEqu_KeyUpCommand ??
                    (_txtEqu_KeyUpCommand = new RelayCommand((param) => txtEqu_KeyUp()));
            }
        }

        public ICommand txtDecimal_KeyUpCommand
        {
            get
            {
                return _txtDecimal_KeyUpCommand ??
                    (_txtDecimal_KeyUpCommand = new RelayCommand((param) => txtDecimal_KeyUp()));
            }
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// The four lists: the six unit-set names, the category names for the default-unit editor,
        /// the units of the category being edited, and the category names for unit editing.
        /// </summary>
        private ObservableCollection<string> _ComboBoxUOMs;
        private ObservableCollection<string> _ComboBoxPQs;
        private ObservableCollection<string> _ListBoxUOMs;
        private ObservableCollection<string> _ListBoxPQs;
        private bool _txtDecimalIsEnabled;
        private bool _txtEquIsEnabled;
        private string _txtEquText;
        private bool _btnOKIsEnabled;
        private bool _cmdAddIsEnabled;
        private bool _cmdRemoveIsEnabled;
        /// <summary>
        /// Category chosen in the default-unit editor; dbcDefault_DropDownClosed uses it to find
        /// the PQCategory row to update.
        /// </summary>
        private string _dblCategorySelectedItem;
        private string _dbcDefault1SelectedItem;
        private string _dbcDefault2SelectedItem;
        private string _dbcDefault3SelectedItem;
        private string _dbcDefault4SelectedItem;
        private string _dbcDefault5SelectedItem;
        private string _dbcDefault6SelectedItem;
        /// <summary>
        /// One item list shared by all six default-unit combos; it holds the units of the category
        /// chosen in the default-unit editor.
        /// </summary>
        private ObservableCollection<string> _dbcDefaultItemsSouce;
        private bool _dbcDefault4IsEnabled;
        private bool _dbcDefault5IsEnabled;
        private bool _dbcDefault6IsEnabled;
        /// <summary>
        /// Unit name typed or selected in the unit editor; its setter recomputes whether Add or
        /// Remove is enabled.
        /// </summary>
        private string _dbcUnitText;
        private bool _fraModifyIsEnabled;
        private string _lblBaseUnitContent;
        private string _lblDecimalContent;
        private string _lblSelectedUnitContent;
        private string _txtDecimalText;
        /// <summary>
        /// Category chosen in the unit editor; every unit handler reads and writes the table named
        /// "tbl" plus this value.
        /// </summary>
        private string _dbcCategorySelectedItem;
        private readonly IUnityContainer _container;

        /// <summary>
        /// Full path of the UOM database file that every table read and write in this class uses.
        /// </summary>
        public string mUOMDatabase;
        /// <summary>
        /// True until the first category is picked in the default-unit editor, which then enables
        /// the three user-set combos once.
        /// </summary>
        private bool m1stTime;
        /// <summary>
        /// When true, the handlers leave OK disabled on default changes, keep the edit fields
        /// disabled and skip enabling the user-set combos.
        /// </summary>
        private readonly bool mReadOnly;
        private CRegAid mReg;

        private RelayCommand _cmbDefaultSet_DropDownOpenedCommand;
        private RelayCommand _btnOK_Command;
        private RelayCommand _btnCancel_Command;
        private RelayCommand _cmdAdd_Command;
        private RelayCommand _cmdRemove_Command;
        private RelayCommand _dbcCategory_SelectionChangedCommand;
        private RelayCommand _dbcDefault_DropDownClosedCommand;
        private RelayCommand _dbcUnitLB_SelectionChangedCommand;
        private RelayCommand _dblCategory_SelectionChangedCommand;
        private RelayCommand _txtEqu_KeyUpCommand;
        private RelayCommand _txtDecimal_KeyUpCommand;

        /// <summary>
        /// Keys passed to Service.GetLabel; all are looked up under the "Other" application key in
        /// the current language.
        /// </summary>
        private static readonly string LabelKeyAppName = "Other";
        private static readonly string LabelUOM = "UOM";
        private static readonly string LabelDefaultUOM = "DefaultUOM";
        private static readonly string LabelSelectPQ = "SelectPQ";
        private static readonly string LabelSelectUnits = "SelectUnits";
        private static readonly string LabelSelectCategory = "SelectCategory";
        private static readonly string LabelSelectUnit = "SelectUnit";
        private static readonly string LabelModifyUnit = "ModifyUnit";
        private static readonly string LabelOK = "OK";
        private static readonly string LabelCancel = "Cancel";
        private static readonly string LabelAddNewUnit = "AddNewUnit";
        private static readonly string LabelRemoveUnit = "RemoveUnit";
        private static readonly string LabelNumberOfDecimalPoints = "NumberOfDecimalPoints";
        #endregion

        #region Private Properties
        /// <summary>
        /// Built-in units of the Currency and Currency2 categories; dbcUnitLB_SelectionChanged lets
        /// any unit not in this list be removed, compared with exact case.
        /// </summary>
        private static readonly string[] DefaultCurrencyUnits = new [] { "Dollar(US)", "Yen(Japan)", "HKD(Hong Kong)", "RMB(China)",
           "Pound(UK)", "Rupee(India)", "Dollar(Canada)", "Real(Brazil)", "Bolivar(Venezuela)", "Euro(EU)", "Peso(Mexico)",
            "Franc(Swiss)"};

        /// <summary>
        /// Built-in units of the CurrencyOld category, used the same way as the list above.
        /// </summary>
        private static readonly string[] DefaultCurrencyOldUnits = new [] { "Dollar(US)", "Yen(Japan)", "Mark(German)", "Franc(France)",
           "HKD(Hong Kong)", "RMB(China)", "Lire(Italy)", "Peseta(Spain)", "Pound(UK)", "Rupee(India)", "Dollar(Canada)",
            "Real(Brazil)", "Bolivar(Venezuela)", "Franc(Belgium)", "Guilder(Netherlands)", "Euro(EU)", "Peso(Mexico)", "Franc(Swiss)"};

        /// <summary>
        /// Built-in units of the CurrencyUnit category, used the same way as the lists above.
        /// </summary>
        private static readonly string[] DefaultCurrencyUnitUnits = new [] { "USD/lb", "USD/kg" };
        #endregion

        #region Public Properties

        public string UnitsMaintenanceCaption { get; set; }
        public string BtnOKCaption { get; set; }
        public string BtnCancelCaption { get; set; }
        public string CaptionDefaultUOM { get; set; }
        public string CaptionSelectPQ { get; set; }
        public string CaptionSelectUnits { get; set; }
        public string CaptionSelectCategory { get; set; }
        public string CaptionSelectUnit { get; set; }
        public string CaptionModifyUnit { get; set; }
        public string CaptionAddNewUnit { get; set; }
        public string CaptionRemoveUnit { get; set; }

        /// <summary>
        /// Zero-based index of the default unit set, taken from the one-based Service.DefaultUnits
        /// in the constructor.
        /// </summary>
        public int SelectedUOMIndex { get; set; }
        /// <summary>
        /// Configuration section into which btnOK_Click writes the chosen default set before saving
        /// the configuration.
        /// </summary>
        private ProgSettingsConfigSection SettingsSection { get; set; }

        #endregion

        #region Constructor and helpful functions

        /// <summary>
        /// Works out which UOM.MDF to use, loads the category names, sets the combo and label texts
        /// from the unit-set names, and loads localized captions. The database path is fixed here
        /// for the life of the view model.
        /// </summary>
        public frmCustUOMViewModel(IATVService service, IUnityContainer container)
        {
            string mOldUOMDatabase = "";
            _container = container;

            mReg = new CRegAid();

            //UOM.MDF might be changed during session execution, so this
            //database should be re-opened when it is necessary.
            Service = service;
            SettingsSection = ConfigHelper.GetConfigHeper().SettingsSection;
            mOldUOMDatabase = ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder;
            // A non-empty customized folder means the database should live there; an empty one
            // means the copy under the service path is used directly.
            if (mOldUOMDatabase != "")
            {
                mUOMDatabase = Path.Combine(mOldUOMDatabase, "UOM.MDF");
                // If the customized folder has no UOM.MDF yet, the one under the service path's
                // DAT\MDF folder is the source for a copy.
                if (!File.Exists(mUOMDatabase))
                {
                    mOldUOMDatabase = Path.Combine(Service.GetPath(), "DAT\\MDF\\UOM.MDF");
                    // With no source file either, the path falls back to the missing source and
                    // the user is told it is missing; nothing is copied.
                    if (!File.Exists(mOldUOMDatabase))
                    {
                        mUOMDatabase = mOldUOMDatabase;
                        MessageBox.Show(mUOMDatabase + " " +
                            Service.GetLabel(LabelKeyAppName, "IsMissing", Service.Language));
                    }
                    else
                    {
                        // The data file and its matching _log.ldf file are copied together, and
                        // the copied log is made writable so the database can be opened for
                        // updates.
                        File.Copy(mOldUOMDatabase, mUOMDatabase);
                        string strSourceLogFile = mOldUOMDatabase.Replace(".MDF", "_log.ldf");
                        string strDestLogFile = mUOMDatabase.Replace(".MDF", "_log.ldf");
                        File.Copy(strSourceLogFile, strDestLogFile);
                        FileInfo objFileInfo = new FileInfo(strDestLogFile);
                        objFileInfo.IsReadOnly = false;
                    }
                }
            }
            else
            {
                // Plain concatenation, with no separator added between the service path and "DAT".
                mUOMDatabase = Service.GetPath() + "DAT\\MDF\\UOM.MDF";
            }

            mReadOnly = false;

            // Clears the read-only flag so the later table updates can write to the file.
            FileInfo info = new FileInfo(mUOMDatabase);
            info.IsReadOnly = false;

            // Service.DefaultUnits is one-based and the combo index is zero-based: a stored 2
            // selects index 1, "SI"; btnOK_Click adds the 1 back.
            cmbDefaultSetSelectedIndex = Service.DefaultUnits - 1;

            ComboBoxUOMs = new ObservableCollection<string> { "US", "SI", "Metric", "Set1", "Set2", "Set3" };

            SelectedUOMIndex = Service.DefaultUnits - 1;

            // PQCategory is read ordered by Category, and the same names fill both category lists
            // as two separate collections so each control keeps its own list.
            DataTable table = DatabaseManager.DatabaseHelper2.Instance.GetOrderedDataTable("PQCategory", "Category", mUOMDatabase);
            ListBoxPQs = new ObservableCollection<string>
                (table.Rows.Cast<DataRow>().Select(x => x["Category"]).Cast<string>());

            ComboBoxPQs = new ObservableCollection<string>
                (table.Rows.Cast<DataRow>().Select(x => x["Category"]).Cast<string>());

            // The six default-unit combo labels take the set names in order, so label 4 is "Set1",
            // 5 "Set2" and 6 "Set3"; dbcDefault_DropDownClosed relies on these exact texts.
            dbcDefault1LabelContent = ComboBoxUOMs[0];
            dbcDefault2LabelContent = ComboBoxUOMs[1];
            dbcDefault3LabelContent = ComboBoxUOMs[2];
            dbcDefault4LabelContent = ComboBoxUOMs[3];
            dbcDefault5LabelContent = ComboBoxUOMs[4];
            dbcDefault6LabelContent = ComboBoxUOMs[5];

            // OK starts disabled and is enabled by the first change; Cancel is always available.
            m1stTime = true;

            btnOKIsEnabled = false;
            btnCancelIsEnabled = true;

            SetCaption();
        }

        //Uses the OS decimal symbol, independent of the language
        private string GetSystemDecimalSymbol()
        {
            // Formats 0.1 in the current culture and strips the digits, so "0.1" leaves "." and
            // "0,1" leaves ",".
            return (0.1.ToString().Replace("0", string.Empty).Replace("1", string.Empty));
        }

        /// <summary>
        /// Converts the special codes in each selected default unit to its shown form, except for
        /// entries that match a user unit in the collection, ignoring case. userIndex is where user
        /// units start in the collection; int.MaxValue means there are none, so no entry is
        /// skipped. The array is changed in place.
        /// </summary>
        private void RefreshSpecialCharactersInSelectedItems(ObservableCollection<string> collection, int userIndex, ref string[] selectedItems)
        {
            int count = collection.Count;

            // Example: seven units with userIndex 5 make entries 5 and 6 the user units; with
            // int.MaxValue the loop below starts at Count and collects nothing.
            if (userIndex != int.MaxValue)
                count = userIndex;

            ObservableCollection<string> userUnits = new ObservableCollection<string>();

            for (int i = count; i < collection.Count; i++)
            {
                userUnits.Add(collection[i]);
            }

            for (int j = 0; j < selectedItems.Length; j++)
            {
                // User units are kept as typed, so only selections that are built-in units are
                // converted, matching how the collection itself was converted.
                if (!(userUnits.Contains(selectedItems[j], StringComparer.OrdinalIgnoreCase)))
                    selectedItems[j] = SpecialCharacterHelper.ReplaceUnitSpecialCode(selectedItems[j], false);
            }
        }

        /// <summary>
        /// Converts the special codes of built-in units to their shown form in place, for indexes
        /// below userIndex, or for every entry when userIndex is int.MaxValue. User units after the
        /// boundary are left as typed.
        /// </summary>
        private void RefreshSpecialCharactersInCollection(ObservableCollection<string> collection, int userIndex)
        {
            int count = collection.Count;

            if (userIndex != int.MaxValue)
                count = userIndex;

            for (int i = 0; i < count; i++)
            {
                collection[i] = SpecialCharacterHelper.ReplaceUnitSpecialCode(collection[i], false);
            }
        }

        /// <summary>
        /// Same conversion for a string array: it is wrapped in a collection, converted and copied
        /// back through the ref parameter.
        /// </summary>
        private void RefreshSpecialCharactersInCollection(ref string[] sArray, int userIndex)
        {
            ObservableCollection<string> collection = new ObservableCollection<string>(sArray);
            RefreshSpecialCharactersInCollection(collection, userIndex);
            sArray = collection.ToArray();
        }

        #region Set Caption

        /// <summary>
        /// Fills every caption from the localized labels; it runs once from the constructor, and
        /// these properties do not raise change notifications.
        /// </summary>
        private void SetCaption()
        {
            UnitsMaintenanceCaption = Service.GetLabel(LabelKeyAppName, LabelUOM, Service.Language);
            BtnOKCaption = Service.GetLabel(LabelKeyAppName, LabelOK, Service.Language);
            BtnCancelCaption = Service.GetLabel(LabelKeyAppName, LabelCancel, Service.Language);
            CaptionDefaultUOM = Service.GetLabel(LabelKeyAppName, LabelDefaultUOM, Service.Language);
            CaptionSelectPQ = Service.GetLabel(LabelKeyAppName, LabelSelectPQ, Service.Language);
            CaptionSelectUnits = Service.GetLabel(LabelKeyAppName, LabelSelectUnits, Service.Language);
            CaptionSelectCategory = Service.GetLabel(LabelKeyAppName, LabelSelectCategory, Service.Language);
            CaptionSelectUnit = Service.GetLabel(LabelKeyAppName, LabelSelectUnit, Service.Language);
            CaptionModifyUnit = Service.GetLabel(LabelKeyAppName, LabelModifyUnit, Service.Language);
            CaptionAddNewUnit = Service.GetLabel(LabelKeyAppName, LabelAddNewUnit, Service.Language);
            CaptionRemoveUnit = Service.GetLabel(LabelKeyAppName, LabelRemoveUnit, Service.Language);
            lblDecimalContent = Service.GetLabel(LabelKeyAppName, LabelNumberOfDecimalPoints, Service.Language);
        }
        #endregion

        #endregion

        #region Public Properties

        public ObservableCollection<string> ComboBoxUOMs
        {
            get { return _ComboBoxUOMs; }
            set
            {
                _ComboBoxUOMs = value;
                Notify("ComboBoxUOMs");
            }
        }

        public ObservableCollection<string> ComboBoxPQs
        {
            get { return _ComboBoxPQs; }
            set
            {
                _ComboBoxPQs = value;
                Notify("ComboBoxPQs");
            }
        }

        public ObservableCollection<string> ListBoxUOMs
        {
            get { return _ListBoxUOMs; }
            set
            {
                _ListBoxUOMs = value;
                Notify("ListBoxUOMs");
            }
        }

        public ObservableCollection<string> ListBoxPQs
        {
            get { return _ListBoxPQs; }
            set
            {
                _ListBoxPQs = value;
                Notify("ListBoxPQs");
            }
        }

        public bool txtDecimalIsEnabled
        {
            get { return _txtDecimalIsEnabled; }
            set
            {
                _txtDecimalIsEnabled = value;
                Notify("txtDecimalIsEnabled");
            }
        }

        public bool txtEquIsEnabled
        {
            get { return _txtEquIsEnabled; }
            set
            {
                _txtEquIsEnabled = value;
                Notify("txtEquIsEnabled");
            }
        }

        public string txtEquText
        {
            get { return _txtEquText; }
            set
            {
                _txtEquText = value;
                Notify("txtEquText");
            }
        }

        /// <summary>
        /// Bound index of the default-set combo; btnOK_Click stores it plus one as the default
        /// units.
        /// </summary>
        public int cmbDefaultSetSelectedIndex { get; set; }
        public bool btnOKIsEnabled
        {
            get { return _btnOKIsEnabled; }
            set
            {
                _btnOKIsEnabled = value;
                Notify("btnOKIsEnabled");
            }
        }

        /// <summary>
        /// Set true in the constructor and not changed elsewhere in this class.
        /// </summary>
        public bool btnCancelIsEnabled { get; set; }

        public bool cmdAddIsEnabled
        {
            get { return _cmdAddIsEnabled; }
            set
            {
                _cmdAddIsEnabled = value;
                Notify("cmdAddIsEnabled");
            }
        }

        public bool cmdRemoveIsEnabled
        {
            get { return _cmdRemoveIsEnabled; }
            set
            {
                _cmdRemoveIsEnabled = value;
                Notify("cmdRemoveIsEnabled");
            }
        }

        public string dblCategorySelectedItem
        {
            get { return _dblCategorySelectedItem; }
            set
            {
                _dblCategorySelectedItem = value;
                Notify("dblCategorySelectedItem");
            }
        }

        /// <summary>
        /// Texts shown beside the six default-unit combos, set from the unit-set names in the
        /// constructor.
        /// </summary>
        public string dbcDefault1LabelContent { get; set; }
        public string dbcDefault2LabelContent { get; set; }
        public string dbcDefault3LabelContent { get; set; }
        public string dbcDefault4LabelContent { get; set; }
        public string dbcDefault5LabelContent { get; set; }
        public string dbcDefault6LabelContent { get; set; }

        public string dbcDefault1SelectedItem
        {
            get { return _dbcDefault1SelectedItem; }
            set
            {
                _dbcDefault1SelectedItem = value;
                Notify("dbcDefault1SelectedItem");
            }
        }

        public string dbcDefault2SelectedItem
        {
            get { return _dbcDefault2SelectedItem; }
            set
            {
                _dbcDefault2SelectedItem = value;
                Notify("dbcDefault2SelectedItem");
            }
        }

        public string dbcDefault3SelectedItem
        {
            get { return _dbcDefault3SelectedItem; }
            set
            {
                _dbcDefault3SelectedItem = value;
                Notify("dbcDefault3SelectedItem");
            }
        }

        public string dbcDefault4SelectedItem
        {
            get { return _dbcDefault4SelectedItem; }
            set
            {
                _dbcDefault4SelectedItem = value;
                Notify("dbcDefault4SelectedItem");
            }
        }

        public string dbcDefault5SelectedItem
        {
            get { return _dbcDefault5SelectedItem; }
            set
            {
                _dbcDefault5SelectedItem = value;
                Notify("dbcDefault5SelectedItem");
            }
        }

        public string dbcDefault6SelectedItem
        {
            get { return _dbcDefault6SelectedItem; }
            set
            {
                _dbcDefault6SelectedItem = value;
                Notify("dbcDefault6SelectedItem");
            }
        }

        /// <summary>
        /// Replaced as a whole on every category change in the default-unit editor, so all six
        /// combos rebind together.
        /// </summary>
        public ObservableCollection<string> dbcDefaultItemsSouce
        {
            get { return _dbcDefaultItemsSouce; }
            set
            {
                _dbcDefaultItemsSouce = value;
                Notify("dbcDefaultItemsSouce");
            }
        }


        public bool dbcDefault4IsEnabled
        {
            get { return _dbcDefault4IsEnabled; }
            set
            {
                _dbcDefault4IsEnabled = value;
                Notify("dbcDefault4IsEnabled");
            }
        }
        public bool dbcDefault5IsEnabled
        {
            get { return _dbcDefault5IsEnabled; }
            set
            {
                _dbcDefault5IsEnabled = value;
                Notify("dbcDefault5IsEnabled");
            }
        }
        public bool dbcDefault6IsEnabled
        {
            get { return _dbcDefault6IsEnabled; }
            set
            {
                _dbcDefault6IsEnabled = value;
                Notify("dbcDefault6IsEnabled");
            }
        }
        /// <summary>
        /// Besides storing the text, the setter decides whether Add or Remove applies by reading
        /// the current category table. Text matching a built-in unit, in stored or shown form,
        /// disables both; text matching a listed user unit enables only Remove; any other text
        /// enables only Add. Blank text, or no unit list yet, disables both.
        /// </summary>
        public string dbcUnitText
        {
            get { return _dbcUnitText; }
            set
            {
                _dbcUnitText = value;

                if (!string.IsNullOrWhiteSpace(_dbcUnitText) && ListBoxUOMs != null)
                {
                    // The table is read again on every assignment so the built-in/user boundary
                    // reflects the database as it is now.
                    DataTable rTable = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("tbl" + dbcCategorySelectedItem, mUOMDatabase);

                    int count = ListBoxUOMs.Count;
                    // Only entries before the user boundary are treated as built-in; with no
                    // boundary found every listed unit counts as built-in.
                    int userIndex = GetUserUOMIndex(rTable);
                    if (userIndex != int.MaxValue)
                        count = userIndex;

                    bool bExist = false;
                    // Each built-in entry is compared both in stored form and as shown, because
                    // the list holds shown text and the user may type either form.
                    for (int i = 0; i < count; i++)
                    {
                        if (SpecialCharacterHelper.ReplaceUnitSpecialCode(ListBoxUOMs[i], true) == _dbcUnitText
                             || ListBoxUOMs[i] == _dbcUnitText)
                        {
                            bExist = true;
                            break;
                        }
                    }

                    if (bExist)
                    {
                        cmdAddIsEnabled = false;
                        cmdRemoveIsEnabled = false;
                    }
                    else
                    {
                        // Exact, case-sensitive match against the whole list, which at this point
                        // can only hit a user unit.
                        if (ListBoxUOMs.Contains(_dbcUnitText))
                        {
                            cmdRemoveIsEnabled = true;
                            cmdAddIsEnabled = false;
                        }
                        else
                        {
                            cmdRemoveIsEnabled = false;
                            cmdAddIsEnabled = true;
                        }
                    }
                }
                else
                {
                    // Blank text also covers the reset done by dbcCategory_SelectionChanged and
                    // cmdRemove_Click.
                    cmdAddIsEnabled = false;
                    cmdRemoveIsEnabled = false;
                }
                Notify("dbcUnitText");
            }
        }


        public bool fraModifyIsEnabled
        {
            get { return _fraModifyIsEnabled; }
            set
            {
                _fraModifyIsEnabled = value;
                Notify("fraModifyIsEnabled");
            }
        }

        public string lblBaseUnitContent
        {
            get { return _lblBaseUnitContent; }
            set
            {
                _lblBaseUnitContent = value;
                Notify("lblBaseUnitContent");
            }
        }
        public string lblDecimalContent
        {
            get { return _lblDecimalContent; }
            set
            {
                _lblDecimalContent = value;
                Notify("lblDecimalContent");
            }
        }
        public string lblSelectedUnitContent
        {
            get { return _lblSelectedUnitContent; }
            set
            {
                _lblSelectedUnitContent = value;
                Notify("lblSelectedUnitContent");
            }
        }
        public string txtDecimalText
        {
            get { return _txtDecimalText; }
            set
            {
                _txtDecimalText = value;
                Notify("txtDecimalText");
            }
        }

        public string dbcCategorySelectedItem
        {
            get { return _dbcCategorySelectedItem; }
            set
            {
                _dbcCategorySelectedItem = value;
                Notify("dbcCategorySelectedItem");
            }
        }

        #endregion

        #region Button Events
        /// <summary>
        /// Stores the chosen default set in the service and the configuration file, reloads units
        /// in the service and asks the view to close. Unit and default edits are not saved here;
        /// the handlers have already written them.
        /// </summary>
        public void btnOK_Click()
        {
            int mUpdate = 1;
            // Converts the zero-based combo index back to the one-based stored value, e.g. index 4
            // gives 5.
            Service.DefaultUnits = (short)(cmbDefaultSetSelectedIndex + 1);
            SettingsSection.Settings.DefaultUnits = (int)Service.DefaultUnits;
            ConfigHelper.GetConfigHeper().Save();


            // mUpdate is 1 in this method, so the reload runs on every OK.
            if (mUpdate != 0)
            {
                Service.ReloadUOM();
            }

            // The close request goes out through the event aggregator from the container; without
            // a container the view model neither publishes nor closes anything.
            if (_container != null)
            {
                IEventAggregator eventAggregator= _container.Resolve<IEventAggregator>();
                ViewClosedEventArgs eventArgs = new ViewClosedEventArgs();

                CompositePresentationEvent<ViewClosedEventArgs> evnt = eventAggregator.GetEvent<ViewClosedEvent>();
                evnt.Publish(eventArgs);
            }
        }

        /// <summary>
        /// Only publishes the close event; database changes already written by the edit handlers
        /// stay in the file.
        /// </summary>
        public void btnCancel_Click()
        {
            if (_container != null)
            {
                IEventAggregator eventAggregator = _container.Resolve<IEventAggregator>();
                ViewClosedEventArgs eventArgs = new ViewClosedEventArgs();

                CompositePresentationEvent<ViewClosedEventArgs> evnt = eventAggregator.GetEvent<ViewClosedEvent>();
                evnt.Publish(eventArgs);

            }

        }

        /// <summary>
        /// Opening the default-set combo is taken as a change, so OK becomes available even if the
        /// same set is kept.
        /// </summary>
        public void cmbDefaultSet_DropDownOpened()
        {
            btnOKIsEnabled = true;
        }

        /// <summary>
        /// Adds the text in dbcUnitText as a new unit of the current category, with equivalent
        /// value 1 and 0 decimals, then selects it so its fields can be edited.
        /// </summary>
        public void cmdAdd_Click()
        {
            DataTable rTable = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("tbl" + dbcCategorySelectedItem, mUOMDatabase);

            string[] Units = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToArray();
            // Max throws on an empty table, so the category is expected to have at least one unit.
            int Maxi = rTable.Rows.Cast<DataRow>().Select(x => x["ID"]).Cast<int>().Max();

            string strNewValue = SpecialCharacterHelper.ReplaceUnitSpecialCode(dbcUnitText, true);
            // The duplicate check uses the stored form and ignores case, so "KG" is refused when
            // "kg" exists.
            if (Units.Contains(strNewValue, StringComparer.OrdinalIgnoreCase))
            {
                MessageBox.Show("The unit " + dbcUnitText + " already exists.", "Aspen EDR", MessageBoxButtons.OK);
                return;
            }

            DataRow newRow = rTable.NewRow();
            // Max+2 leaves a gap in the ID sequence; GetUserUOMIndex treats the first gap as the
            // start of user units. Example: built-in IDs 1 to 5 give the new unit ID 7, the gap
            // between 5 and 7 marks index 5 as the first user unit, and a later add gets 9.
            newRow["ID"] = Maxi + 2;
            newRow["Unit"] = dbcUnitText;
            newRow["Equivalent Value"] = 1d;
            newRow["Decimal"] = 0;
            rTable.Rows.Add(newRow);
            // The whole table, new row included, is handed to the database helper.
            DatabaseManager.DatabaseHelper2.Instance.InsertTableInDatabase("tbl" + dbcCategorySelectedItem, mUOMDatabase, rTable, true);

            ListBoxUOMs = new ObservableCollection<string>(rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()));
            // The list is rebuilt from the in-memory table in its row order, then only the
            // built-in part is converted for display.
            RefreshSpecialCharactersInCollection(ListBoxUOMs, GetUserUOMIndex(rTable));

            // Reuses the selection handler to fill the edit fields and flags for the new unit; the
            // flags set below then override its result.
            dbcUnitLB_SelectionChanged(dbcUnitText);

            fraModifyIsEnabled = true;
            txtEquIsEnabled = true;
            txtDecimalIsEnabled = true;
            cmdAddIsEnabled = false;
            cmdRemoveIsEnabled = true;
            btnOKIsEnabled = true;

        }

        /// <summary>
        /// After a Yes/No confirmation, deletes the unit named in dbcUnitText from the current
        /// category and clears the edit fields.
        /// </summary>
        public void cmdRemove_Click()
        {
            if (MessageBox.Show("Are you sure you want to remove the unit [" + dbcUnitText + "]?", "Aspen EDR", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                DataTable rTable = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("tbl" + dbcCategorySelectedItem, mUOMDatabase);

                string strSelectedUnit = SpecialCharacterHelper.ReplaceUnitSpecialCode(dbcUnitText, true);
                // The row is found by the stored form first, then by the text as given, since
                // built-in units are shown converted and user units are shown as typed.
                int selectedIndex = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(strSelectedUnit);
                if(selectedIndex == -1)
                {
                    selectedIndex = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(dbcUnitText);
                }
                // Delete only marks the row; the helper call below removes it from the database.
                rTable.Rows[selectedIndex].Delete();
                DatabaseManager.DatabaseHelper2.Instance.DeleteTableInDatabase("tbl" + dbcCategorySelectedItem, mUOMDatabase, rTable, true);

                ListBoxUOMs = new ObservableCollection<string>(rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()));
                RefreshSpecialCharactersInCollection(ListBoxUOMs, GetUserUOMIndex(rTable));

                // Going through the setter disables both Add and Remove, and the remaining lines
                // clear the unit details.
                dbcUnitText = "";

                fraModifyIsEnabled = false;
                txtEquIsEnabled = false;
                txtDecimalIsEnabled = false;
                cmdRemoveIsEnabled = false;
                btnOKIsEnabled = true;
                txtEquText = "";
                txtDecimalText = "";
                lblSelectedUnitContent = "";
                lblBaseUnitContent = "";
            }
        }

        private void txtEqu_KeyUp()
        {
            // A box that holds only the decimal separator, a minus sign or other text that is not
            // yet a number is a number still being typed, so nothing is written until it is one.
            double equivalent;
            if (string.IsNullOrWhiteSpace(txtEquText) || txtEquText == GetSystemDecimalSymbol() || !double.TryParse(txtEquText, out equivalent))
            {
                return;
            }

            DataTable rTable = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("tbl" + dbcCategorySelectedItem, mUOMDatabase);

            // The unit being edited is identified from the selected-unit label, falling back to
            // dbcUnitText, using the same two-step lookup as cmdRemove_Click.
            string strSelectedUnit = SpecialCharacterHelper.ReplaceUnitSpecialCode(lblSelectedUnitContent, true);
            int selectedIndex = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(strSelectedUnit);
            if (selectedIndex == -1)
            {
                selectedIndex = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(dbcUnitText);
            }
            // The text is assigned straight to the column, so DataTable converts it to the column
            // type.
            rTable.Rows[selectedIndex]["Equivalent Value"] = txtEquText;
            // The whole table is written back on each accepted key release, so every complete
            // number typed is saved at once.
            DatabaseManager.DatabaseHelper2.Instance.UpdateTableInDatabase("tbl" + dbcCategorySelectedItem, mUOMDatabase, rTable, true);

            btnOKIsEnabled = true;
        }
        private void txtDecimal_KeyUp()
        {
            // Text that is not a whole number is not written.
            int decimals;
            if (string.IsNullOrWhiteSpace(txtDecimalText) || !int.TryParse(txtDecimalText, out decimals))
            {
                return;
            }

            DataTable rTable = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("tbl" + dbcCategorySelectedItem, mUOMDatabase);

            // Same lookup as in txtEqu_KeyUp, via the selected-unit label and then dbcUnitText.
            string strSelectedUnit = SpecialCharacterHelper.ReplaceUnitSpecialCode(lblSelectedUnitContent, true);
            int selectedIndex = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(strSelectedUnit);
            if (selectedIndex == -1)
            {
                selectedIndex = rTable.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(dbcUnitText);
            }
            // The text is assigned to the column, so the DataTable converts it to the column type,
            // as with the equivalent value.
            rTable.Rows[selectedIndex]["Decimal"] = txtDecimalText;
            DatabaseManager.DatabaseHelper2.Instance.UpdateTableInDatabase("tbl" + dbcCategorySelectedItem, mUOMDatabase, rTable, true);

            btnOKIsEnabled = true;
        }

        /// <summary>
        /// Loads the default-unit editor for a category: the unit list shared by the six combos and
        /// the current default unit of each set. Nothing is written here; writes happen in
        /// dbcDefault_DropDownClosed.
        /// </summary>
        private void dblCategory_SelectionChanged(Object selectedItem)
        {
            string categoryText = selectedItem as string;
            if (string.IsNullOrEmpty(categoryText))
            {
                return;
            }

            // Only the first selection enables the three user-set combos; later selections leave
            // their state as it is.
            if (m1stTime && !mReadOnly)
            {
                dbcDefault4IsEnabled = true;
                dbcDefault5IsEnabled = true;
                dbcDefault6IsEnabled = true;

                m1stTime = false;
            }

            DataTable table = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("PQCategory", mUOMDatabase);

            // Position of the category in PQCategory, used to pick that row's six default columns.
            int categoryIndex = table.Rows.Cast<DataRow>().Select(x => x["Category"].ToString()).ToList().IndexOf(categoryText);

            // Units are ordered by ID here so that built-in units come first and the user boundary
            // can be found.
            DataTable tableDefault = DatabaseManager.DatabaseHelper2.Instance.GetOrderedDataTable("tbl" + categoryText, "ID", mUOMDatabase);

            dbcDefaultItemsSouce = new ObservableCollection<string>(
                    tableDefault.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()));

            // Defaults in the order of the six combos: US, SI, Metric, then User1 to User3 for
            // Set1 to Set3.
            string[] defaultItems =
            {
                table.Rows.Cast<DataRow>().Select(x => x["US"].ToString()).ElementAt(categoryIndex),
                table.Rows.Cast<DataRow>().Select(x => x["SI"].ToString()).ElementAt(categoryIndex),
                table.Rows.Cast<DataRow>().Select(x => x["Metric"].ToString()).ElementAt(categoryIndex),
                table.Rows.Cast<DataRow>().Select(x => x["User1"].ToString()).ElementAt(categoryIndex),
                table.Rows.Cast<DataRow>().Select(x => x["User2"].ToString()).ElementAt(categoryIndex),
                table.Rows.Cast<DataRow>().Select(x => x["User3"].ToString()).ElementAt(categoryIndex),
            };

            foreach (var item in defaultItems)
            {
                // A default that differs from a list entry only in case replaces that entry's
                // text, so the combo can select it by exact match. Example: default "KPA" with
                // list entry "kPa" makes the entry "KPA".
                if (!dbcDefaultItemsSouce.Contains(item) && dbcDefaultItemsSouce.Contains(item, StringComparer.OrdinalIgnoreCase))
                {
                    int index = dbcDefaultItemsSouce.IndexOf(dbcDefaultItemsSouce.FirstOrDefault(x => x.Equals(item, StringComparison.OrdinalIgnoreCase)));
                    dbcDefaultItemsSouce[index] = item;
                }
            }

            // List and defaults are converted with the same boundary, so a built-in default still
            // equals its list entry after both are shown with special codes converted.
            RefreshSpecialCharactersInCollection(dbcDefaultItemsSouce, GetUserUOMIndex(tableDefault));
            RefreshSpecialCharactersInSelectedItems(dbcDefaultItemsSouce, GetUserUOMIndex(tableDefault), ref defaultItems);

            // Setting all six after the item list is replaced lets each combo select an item from
            // the new list.
            dbcDefault1SelectedItem = defaultItems[0];
            dbcDefault2SelectedItem = defaultItems[1];
            dbcDefault3SelectedItem = defaultItems[2];
            dbcDefault4SelectedItem = defaultItems[3];
            dbcDefault5SelectedItem = defaultItems[4];
            dbcDefault6SelectedItem = defaultItems[5];
        }

        /// <summary>
        /// Loads the unit editor for a category: clears the typed unit, lists its units ordered by
        /// ID and shows the base unit's equivalent value and decimals.
        /// </summary>
        private void dbcCategory_SelectionChanged(Object selectedItem)
        {
            string categoryText = selectedItem as string;
            if (string.IsNullOrEmpty(categoryText))
            {
                return;
            }
                    
            // The edit frame stays disabled until a unit is picked; the blank text also turns off
            // Add and Remove through the setter.
            fraModifyIsEnabled = false;
            dbcUnitText = "";

            DataTable table = DatabaseManager.DatabaseHelper2.Instance.GetOrderedDataTable("tbl" + categoryText, "ID", mUOMDatabase);

            ListBoxUOMs = new ObservableCollection<string>(
                    table.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()));
            RefreshSpecialCharactersInCollection(ListBoxUOMs, GetUserUOMIndex(table));

            // The base unit is the first row in most categories; in Temperature and
            // TemperatureHigh it is the second, so index 1 is used there.
            if (categoryText != "Temperature" && categoryText != "TemperatureHigh")
            {
                lblBaseUnitContent = ListBoxUOMs[0];
                lblSelectedUnitContent = ListBoxUOMs[0];
                txtEquText = table.Rows.Cast<DataRow>().Select(x => x["Equivalent Value"].ToString()).ElementAt(0);   //#4345
                txtDecimalText = table.Rows.Cast<DataRow>().Select(x => x["Decimal"].ToString()).ElementAt(0);
            }
            else
            {
                lblBaseUnitContent = ListBoxUOMs[1];
                lblSelectedUnitContent = ListBoxUOMs[1];
                txtEquText = table.Rows.Cast<DataRow>().Select(x => x["Equivalent Value"].ToString()).ElementAt(1);//#4345
                txtDecimalText = table.Rows.Cast<DataRow>().Select(x => x["Decimal"].ToString()).ElementAt(1);
            }
        }

        /// <summary>
        /// Saves the default unit chosen for one of the user sets into the PQCategory row of the
        /// category chosen in the default-unit editor.
        /// </summary>
        private void dbcDefault_DropDownClosed(Object selectedLabel)
        {
            string labelText = selectedLabel as string;
            if (string.IsNullOrEmpty(labelText))
            {
                return;
            }

            // Any close enables OK, even when the selection did not change.
            if (!mReadOnly)
                btnOKIsEnabled = true;

            DataTable table = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("PQCategory", mUOMDatabase);
            // The row is found by exact category name in table order.
            int index = table.Rows.Cast<DataRow>().Select(x => x["Category"].ToString()).ToList().IndexOf(dblCategorySelectedItem);

            // Only Set1 to Set3 are stored, in User1 to User3 from combos 4 to 6, converted back
            // to stored form; a close on US, SI or Metric still writes the table unchanged.
            if (labelText == "Set1")
            {
                table.Rows[index]["User1"] = SpecialCharacterHelper.ReplaceUnitSpecialCode(dbcDefault4SelectedItem, true);
            }
            else if (labelText == "Set2")
            {
                table.Rows[index]["User2"] = SpecialCharacterHelper.ReplaceUnitSpecialCode(dbcDefault5SelectedItem, true);
            }
            else if (labelText == "Set3")
            {
                table.Rows[index]["User3"] = SpecialCharacterHelper.ReplaceUnitSpecialCode(dbcDefault6SelectedItem, true);
            }

            DatabaseManager.DatabaseHelper2.Instance.UpdateTableInDatabase("PQCategory", mUOMDatabase, table, false);
        }

        /// <summary>
        /// Returns the row index where user units start: the position after the first break in
        /// consecutive IDs, or int.MaxValue when IDs run without a break. Example: IDs 1, 2, 3, 5
        /// return 3, so row 3 on is user units; IDs 1, 2, 3, 4 return int.MaxValue.
        /// </summary>
        private int GetUserUOMIndex(DataTable table)
        {
            int userUOMIndex = int.MaxValue;
            int[] arrIds = table.Rows.Cast<DataRow>().Select(x => x["ID"]).Cast<int>().ToArray();

            // Rows are read in the table's own order, so callers that read without ordering by ID
            // depend on the rows already being in ID order.
            for (int i = 0; i < arrIds.Length - 1; i++)
            {
                int next = arrIds[i] + 1;
                if (arrIds[i + 1] != next)
                {
                    // Only the first break counts, so later gaps, such as those from further Max+2
                    // adds, leave the boundary in place.
                    userUOMIndex = i + 1;
                    break;
                }
            }

            return userUOMIndex;
        }

        /// <summary>
        /// Shows the chosen unit in the editor and decides which fields may change and whether the
        /// unit can be removed. Currency categories use ID 1 and the built-in name lists; all other
        /// categories use the ID-gap boundary.
        /// </summary>
        private void dbcUnitLB_SelectionChanged(Object selectedItem)
        {
            string unitText = selectedItem as string;
            bool deletable = false;

            if (string.IsNullOrEmpty(unitText))
            {
                return;
            }

            // Assigning dbcUnitText runs its setter, which sets Add and Remove first; the last
            // line of this method then sets Remove again.
            dbcUnitText = lblSelectedUnitContent = unitText;
            if(ListBoxUOMs != null)
            {
                if(dbcCategorySelectedItem != "Temperature" && dbcCategorySelectedItem != "TemperatureHigh")
                {
                    lblBaseUnitContent = ListBoxUOMs[0];
                }
                else
                {
                    lblBaseUnitContent = ListBoxUOMs[1];
                }
            }

            DataTable table = DatabaseManager.DatabaseHelper2.Instance.GetEntireDataTable("tbl" + dbcCategorySelectedItem, mUOMDatabase);
            string strSelectedUnit = SpecialCharacterHelper.ReplaceUnitSpecialCode(unitText, true);
            // Stored form first, then the name as given, because built-in units are listed
            // converted and user units as typed.
            int selectedIndex = table.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(strSelectedUnit);
            if (selectedIndex == -1)
            {
                selectedIndex = table.Rows.Cast<DataRow>().Select(x => x["Unit"].ToString()).ToList().IndexOf(unitText);
            }
            // The ID is read as text and parsed, so this handler does not depend on the column's
            // CLR type.
            int id = int.Parse(table.Rows.Cast<DataRow>().Select(x => x["ID"].ToString()).ElementAt(selectedIndex));

            // For currencies ID 1 is the base currency, so its equivalent value is locked while
            // its decimals stay editable.
            if (new string[] { "Currency", "Currency2", "CurrencyOld", "CurrencyUnit" }.Contains(dbcCategorySelectedItem))
            {
                if (id == 1)
                {
                    fraModifyIsEnabled = true;
                    txtEquIsEnabled = false;
                    txtDecimalIsEnabled = true;
                }
                else
                {
                    fraModifyIsEnabled = true;
                    txtEquIsEnabled = true;
                    txtDecimalIsEnabled = true;
                }

                if (dbcCategorySelectedItem == "Currency" || dbcCategorySelectedItem == "Currency2")
                {
                    // Currency units not in the built-in list for their category can be removed;
                    // the check is case-sensitive.
                    if (!DefaultCurrencyUnits.Contains(unitText))
                    {
                        deletable = true;
                    }
                }
                else if (dbcCategorySelectedItem == "CurrencyOld")
                {
                    if (!DefaultCurrencyOldUnits.Contains(unitText))
                    {
                        deletable = true;
                    }
                }
                else if (dbcCategorySelectedItem == "CurrencyUnit")
                {
                    if (!DefaultCurrencyUnitUnits.Contains(unitText))
                    {
                        deletable = true;
                    }
                }
            }
            else
            {
                // With int.MaxValue as the boundary every unit counts as built-in, so only
                // decimals can be edited and nothing can be removed.
                if (selectedIndex >= GetUserUOMIndex(table))
                {
                    fraModifyIsEnabled = true;
                    txtEquIsEnabled = true;
                    txtDecimalIsEnabled = true;
                    deletable = true;
                }
                else
                {
                    fraModifyIsEnabled = true;
                    txtEquIsEnabled = false;
                    txtDecimalIsEnabled = true;
                }

            }
            
            // Shows the stored equivalent value and decimals of the selected row in the edit
            // boxes.
            txtEquText = table.Rows.Cast<DataRow>().Select(x => x["Equivalent Value"].ToString()).ElementAt(selectedIndex);
            txtDecimalText = table.Rows.Cast<DataRow>().Select(x => x["Decimal"].ToString()).ElementAt(selectedIndex);

            // Read-only mode overrides the choices above and disables all editing.
            if (mReadOnly)
            {
                fraModifyIsEnabled = false;
                txtEquIsEnabled = false;
                txtDecimalIsEnabled = false;
            }
            // Removal is allowed only for units judged deletable above, whatever the setter
            // decided.
            cmdRemoveIsEnabled = deletable;
        }

        /// <summary>
        /// Raised by Notify for each bound property with a backing field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name when any handler is attached; the
        /// names passed match the property names exactly.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }
}
