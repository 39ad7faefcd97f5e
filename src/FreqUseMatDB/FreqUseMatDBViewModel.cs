/*
 * Backs a dialog for keeping a list of frequently used materials, filled from a general search tab
 * or an advanced search tab. The constructor resolves the service and the UTILITIES app, checks
 * the stored data, loads the captions and builds both search view models, which the view gets
 * through the two DataContext properties. Selection events from either search set AddIsenabled,
 * and the Add command moves the selected item into the model based on SelectedTabIndex. Delete
 * removes an item and moves the selection to a nearby row. OK saves the list through the model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ATVInterfacesVB;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure.CommonTools;

namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB
{
    public class FreqUseMatDBViewModel : NotifiableBase
    {

        #region Define local variables

        private readonly FreqUseMatData model;
        private readonly IATVApp mApp;
        private readonly IATVService mService;
        private readonly CGeneralSearchControl.CGeneralSearchModel CGSModel;
        private readonly CGeneralSearchControl.CGeneralSearchViewModel CGSViewModel;
        private CAdvancedSearch.CAdvancedSearchModel AdvancedSeachModel;
        private CAdvancedSearch.CAdvancedSearchViewModel AdvancedSeachViewModel;
        /// <summary>
        /// Set only when RegHelper.CheckFreqUseData returns 1; the constructor then returns before
        /// captions and search controls are created, so both DataContext properties stay null.
        /// </summary>
        internal bool DatabaseError;


        #region UI Caption

        private string _OKCaption;
        private bool _OKIsEnabled;
        private string _CancelCaption;
        private int _SelectedTabIndex;
        private bool _AdvancedTabIsEnabled;
        private bool _AddIsenabled;
        private DataGridMaterialDataItem _SelectedUserMaterialDataItem;
        /// <summary>
        /// Label keys passed to GetLabel along with the app name and language to fetch the
        /// localized captions.
        /// </summary>
        private readonly string CS_FreqUseMaterial = "FreqUseMaterial";
        private readonly string CS_Add = "Add";
        private readonly string CS_Class = "Class";
        private readonly string CS_Type = "Type";
        private readonly string CS_Remove = "Remove";
        /// <summary>
        /// Unlike the other keys, this value is used as the caption text itself and is never looked
        /// up.
        /// </summary>
        private readonly string CS_No = "BJACNo";
        private readonly string CS_Material = "Material";
        private readonly string CS_NameInResults = "NameInResults";
        private readonly string CS_OK = "OK";
        private readonly string CS_Cancel = "Cancel";
        private readonly string CS_UTILITIES = "UTILITIES";
        private readonly string CS_TypeFewLetters = "TypeFewLetters";
        private readonly string CS_ClickMaterialListedBelow= "ClickMaterialListedBelow";
        /// <summary>
        /// Path segment placed between GetPath() and the ASME material year; with a year of 2019
        /// the database folder becomes GetPath() + "DAT\PDA\ASME2019\".
        /// </summary>
        private readonly string CS_DAT_PDA_ASME = "DAT\\PDA\\ASME";
        private readonly string CS_ASME = "ASME";
        private string _FreqUseMaterial;
        private string _FreqUseMaterialLable;
        private string _AddS;
        private string _Remove;
        private string _Material;
        private string _No;
        private string _Type;
        private string _Class;
        private string _NameInResults;
        private Dictionary<int, string> OutName = new Dictionary<int, string>();
        #endregion

        #endregion

        #region Constructor

        public FreqUseMatDBViewModel(FreqUseMatData Model, IATVApp pApp)
        {
            model = Model;
            mApp = pApp;
            // The "as" cast gives null when ATVService is not an IATVService; mApp then stays pApp
            // and the null check below ends construction.
            mService = pApp.ATVService as IATVService;

            // Replaces the passed app with the UTILITIES app, so every later label lookup uses
            // that app's name and language.
            if (mService != null)
                mApp = mService.GetAppByName(CS_UTILITIES);

            // Without a service or an app nothing else can be set up, so the view model is left
            // without captions or search controls.
            if (mService == null || mApp == null)
                return;

            // The check runs again on the next branch. Its return value 1 marks a database error,
            // 2 keeps OK disabled, and any other value enables OK.
            if (RegHelper.CheckFreqUseData(mService) == 1)
            {
                DatabaseError = true;
                return;
            }
            if (RegHelper.CheckFreqUseData(mService) == 2) //DB version issue, disable OK button
                _OKIsEnabled =false;
            else
                _OKIsEnabled = true;

            // Writes the caption backing fields directly, so no change notifications are raised
            // while the object is being built.
            SetCaptions(); // Setup UI's caption

            CGSModel = new CGeneralSearchControl.CGeneralSearchModel(mApp, 1);

            CGSViewModel = new CGeneralSearchControl.CGeneralSearchViewModel(CGSModel);

            // Any selection made in the general search turns Add back on.
            CGSViewModel.SelectionItemChanged += SourceSelectionItemChanged;

            // Switching the material database decides again whether the advanced tab is usable.
            CGSViewModel.MatDatabase.SelectionItemChanged += MatDatabase_SelectionItemChanged;

            SetupAdvancedSearch();

            // Must run after CGSViewModel exists, because it reads the database selection from it.
            EnableAdvancedSearch();
        }

        void MatDatabase_SelectionItemChanged(object sender, Infrastructure.CommonViewModel.EDRComboBoxViewModel.SelectionChangedEventArgs e)
        {
            EnableAdvancedSearch();
        }

        void EnableAdvancedSearch()
        {
            // The tab is enabled only when the ASME database is selected and a positive ASME
            // material year is set. A year of 0 keeps it disabled even with ASME selected.
            if (CGSViewModel.MatDatabase.Selection.KeyInServer == (int)CGeneralSearchControl.DatabaseNo.ASME && mService.ASMEMatYear > 0)
            {
                AdvancedTabIsEnabled = true;
            }else{
                AdvancedTabIsEnabled = false;
            }
        }

        /// <summary>
        /// Shared by the general and advanced search view models. Add stays enabled until an add
        /// completes, which sets it back to false.
        /// </summary>
        void SourceSelectionItemChanged(object sender, System.EventArgs e)
        {
            AddIsenabled = true;

        }
        #endregion

        #region Properties

        public string OKCaption
        {
            get { return _OKCaption; }
            set { _OKCaption = value; Notify("OKCaption"); }
        }
        public bool OKIsEnabled
        {
            get { return _OKIsEnabled; }
            set { _OKIsEnabled = value; Notify("OKIsEnabled"); }
        }

        public string CancelCaption
        {
            get { return _CancelCaption; }
            set { _CancelCaption = value; Notify("CancelCaption"); }
        }

        /// <summary>
        /// Add reads this value: 0 takes the item from the general search and 1 from the advanced
        /// search. Any other value adds nothing but still disables Add.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                _SelectedTabIndex = value;
                Notify("SelectedTabIndex");
            }
        }

        public bool AdvancedTabIsEnabled
        {
            get
            {
                return _AdvancedTabIsEnabled;
            }
            set
            {
                _AdvancedTabIsEnabled = value;
                Notify("AdvancedTabIsEnabled");
            }
        }

        public bool AddIsenabled
        {
            get { return _AddIsenabled; }
            set
            {
                _AddIsenabled = value;
                Notify("AddIsenabled");
            }
        }

        /// <summary>
        /// Exposed as object for binding as a child control's DataContext. It is null if
        /// construction ended early.
        /// </summary>
        public object CGeneralSearchCtlDataContext
        {
            get { return CGSViewModel; }
        }

        public object CAdvancedSearchDataContext
        {
            get { return AdvancedSeachViewModel; }
        }

        /// <summary>
        /// Returns the model's own collection rather than a copy, so Delete sees removals
        /// immediately and can re-index into it.
        /// </summary>
        public DataGridMaterialDataItems FreqMaterialDataItems
        {
            get { return model.FreqDataGridMaterialDataItems; }
        }
        public DataGridMaterialDataItem SelectedUserMaterialDataItem
        {
            get { return _SelectedUserMaterialDataItem; }
            set { _SelectedUserMaterialDataItem = value; Notify("SelectedUserMaterialDataItem"); }
        }

        public string FreqUseMaterial
        {
            get { return _FreqUseMaterial; }
            set { _FreqUseMaterial = value; Notify("FreqUseMaterial"); }
        }
        
        public string FreqUseMaterialLable
        {
            get { return _FreqUseMaterialLable; }
            set { _FreqUseMaterialLable = value; Notify("FreqUseMaterialLable"); }
        }
        
        public string AddS
        {
            get { return _AddS; }
            set { _AddS = value; Notify("AddS"); }
        }

        public string Remove
        {
            get { return _Remove; }
            set { _Remove = value; Notify("Remove"); }
        }

        public string Material
        {
            get { return _Material; }
            set { _Material = value; Notify("Material"); }
        }

        public string No
        {
            get { return _No; }
            set { _No = value; Notify("No"); }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; Notify("Type"); }
        }

        public string Class
        {
            get { return _Class; }
            set { _Class = value; Notify("Class"); }
        }

        public string NameInResults
        {
            get { return _NameInResults; }
            set { _NameInResults = value; Notify("NameInResults"); }
        }

        #endregion


        #region Utilities

        private void SetCaptions()
        {
            if (mService == null)
                return;

            _FreqUseMaterial = mService.GetLabel(mApp.Name, CS_FreqUseMaterial, mApp.Language);
            // The label is lowercased, then its first character is uppercased. For example,
            // "FREQUENT USE MATERIAL" becomes "Frequent use material", and a one-character label
            // simply becomes uppercase.
            _FreqUseMaterialLable = EDRControlHelper.GetLabelWithoutColon(mApp, CS_FreqUseMaterial);
            _FreqUseMaterialLable = _FreqUseMaterialLable.ToLower();
            if (_FreqUseMaterialLable != null && _FreqUseMaterialLable.Length > 1)
                _FreqUseMaterialLable = _FreqUseMaterialLable[0].ToString().ToUpper() + _FreqUseMaterialLable.Substring(1);
            else if (_FreqUseMaterialLable != null && _FreqUseMaterialLable.Length==1)
                _FreqUseMaterialLable = _FreqUseMaterialLable[0].ToString().ToUpper();
            
            _AddS = mService.GetLabel(mApp.Name, CS_Add, mApp.Language);
            // Drops the first character when the label is longer than one character, so "XAdd"
            // becomes "Add". The Remove caption below is trimmed the same way.
            if (_AddS.Length > 1)
                _AddS = _AddS.Substring(1);

            _Remove = mService.GetLabel(mApp.Name, CS_Remove, mApp.Language);
            if (_Remove.Length > 1)
                _Remove = _Remove.Substring(1);

            _No = CS_No; 
            _Material = mService.GetLabel(mApp.Name, CS_Material, mApp.Language);
            _Type = mService.GetLabel(mApp.Name, CS_Type, mApp.Language);
            _Class = mService.GetLabel(mApp.Name, CS_Class, mApp.Language);

            _NameInResults = mService.GetLabel(mApp.Name, CS_NameInResults, mApp.Language);
           
            _OKCaption = mService.GetLabel(mApp.Name, CS_OK, mApp.Language);
            _CancelCaption = mService.GetLabel(mApp.Name, CS_Cancel, mApp.Language);
        }

        /// <summary>
        /// Builds the advanced search from the ASME material year. A year of 2019 gives a UCL of
        /// "ASME2019" and a folder ending in "ASME2019\". The mechanical division from the service
        /// is also passed in.
        /// </summary>
        private void SetupAdvancedSearch()
        {

            string databasePath = string.Empty;
            string UCL = string.Empty;
            string Division = string.Empty;
            // Fetches the two prompt strings shown by the advanced search control.
            string TypeFewLetters = (mApp.ATVService as IATVService).GetLabel(mApp.Name, CS_TypeFewLetters, mApp.Language);
            string Click = (mApp.ATVService as IATVService).GetLabel(mApp.Name, CS_ClickMaterialListedBelow, mApp.Language);

            UCL = CS_ASME + mService.ASMEMatYear;
            databasePath = mService.GetPath() + CS_DAT_PDA_ASME + mService.ASMEMatYear + "\\";
            Division =  mService.GetMechDivision();

            AdvancedSeachModel = new CAdvancedSearch.CAdvancedSearchModel(databasePath, UCL, TypeFewLetters, Click, Division);
            AdvancedSeachViewModel = new CAdvancedSearch.CAdvancedSearchViewModel(AdvancedSeachModel);


            // Uses the same handler as the general search, so a selection in either tab enables
            // Add.
            AdvancedSeachViewModel.SelectionItemChanged += SourceSelectionItemChanged;
        }
        #endregion

        #region Commands

        #region Add Command
        private RelayCommand addCommand;

        /// <summary>
        /// Created lazily on first access and reused after that. CanAdd always returns true, so the
        /// command itself never blocks Add.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    addCommand = new RelayCommand(
                        param => Add(),
                        param => CanAdd());
                }

                return addCommand;
            }
        }

        private bool CanAdd()
        {
            return true;
        }

        /// <summary>
        /// If the active tab has no selected item, the method returns early and leaves AddIsenabled
        /// unchanged.
        /// </summary>
        private void Add()
        {
            if (SelectedTabIndex == 0)
            {
                if (CGSViewModel.SelectedMaterialDataItem == null)
                    return;
                model.AddUserItemFromGeneralSearch(CGSViewModel.SelectedMaterialDataItem);
            }
            if (SelectedTabIndex == 1)
            {
                if (AdvancedSeachViewModel.SelectedMatchListItem == null)
                    return;
                model.AddUserItemFromAdvancedSearch(AdvancedSeachViewModel.SelectedMatchListItem);
            }


            // Add stays off until the next selection change in a search view model.
            AddIsenabled = false;
        }

        #endregion

        #region Delete Command
        private RelayCommand deleteCommand;

        /// <summary>
        /// Created lazily. CanDelete makes it unavailable while no row of the frequent-use list is
        /// selected.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(
                        param => Delete(),
                        param => CanDelete());
                }

                return deleteCommand;
            }
        }

        private bool CanDelete()
        {
            if (SelectedUserMaterialDataItem == null)
                return false;
            return true;
        }

        /// <summary>
        /// The index and count are read before deletion so the next selection can be chosen. If the
        /// deleted row was not the last one, the row that moves up into the same index is selected;
        /// with five rows, deleting index 2 selects the row that was at index 3. Deleting the last
        /// row selects the first row instead, if any rows remain.
        /// </summary>
        private void Delete()
        {
            if (SelectedUserMaterialDataItem == null)
                return;


            if (FreqMaterialDataItems != null)
            {
                // Setup status of selected row before remove from grid
                int selectedIndex = FreqMaterialDataItems.IndexOf(SelectedUserMaterialDataItem);
                int countBeforeDelete = FreqMaterialDataItems.Count;

                model.DeleteFreqMatItem(SelectedUserMaterialDataItem);
                if (selectedIndex < countBeforeDelete - 1)
                {
                    SelectedUserMaterialDataItem = FreqMaterialDataItems[selectedIndex];

                }else if (FreqMaterialDataItems != null && FreqMaterialDataItems.Count > 0)
                {
                    SelectedUserMaterialDataItem = FreqMaterialDataItems[0];
                }
            }
        }
        #endregion

        #region OK Command
        private RelayCommand oKCommand;

        /// <summary>
        /// Created lazily. CanOK always returns true, so the command itself never blocks OK; the
        /// view model also exposes the separate OKIsEnabled flag.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (oKCommand == null)
                {
                    oKCommand = new RelayCommand(
                        param => OKExecute(),
                        param => CanOK());
                }

                return oKCommand;
            }
        }

        private bool CanOK()
        {
            return true;
        }
        /// <summary>
        /// Saves the frequent-use list through the model first, then unloads the general search
        /// control.
        /// </summary>
        private void OKExecute()
        {
            model.SaveFrequentUseComp();
            CGSModel.UnloadControl();
        }
        #endregion
        #endregion

    }
}
