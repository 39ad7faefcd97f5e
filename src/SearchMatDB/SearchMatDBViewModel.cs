/*
 * View model for a dialog that assigns materials to a list of component variables. It copies each
 * variable's caption, text and number into a MatItem row. It also hosts a general search view
 * model and an advanced ASME search view model, and on Set it copies the material picked in the
 * active tab into the selected row. SetIsenabled is updated when the row, the tab or a search
 * selection changes, and the advanced tab is enabled only for one material database with an ASME
 * year. The variables are changed only when the search-OK command runs, which saves every row back
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneLia.EDR.Components.UtilityForms.Base;
using System.Collections.ObjectModel;
using ATVInterfacesVB;
using System.Windows.Input;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CAdvancedSearch;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB;
using BelneLia.EDR.Infrastructure.CommonViewModel;

namespace BelneLia.EDR.Components.UtilityForms.SearchMatDB
{
    public class SearchMatDBViewModel : NotifiableBase, IDisposable
    {
        /// <summary>
        /// Label keys and fixed captions; most are passed to mServer.GetLabel with the
        /// application's language.
        /// </summary>
        private readonly string CS_Component = "Component";
        private readonly string CS_SelectedMaterial = "SelectedMaterial";
        private readonly string CS_No = "No.";
        private readonly string CS_Set = "Set";
        private readonly string CS_Clear = "Clear";
        private readonly string CS_OK = "OK";
        private readonly string CS_Other = "Other";
        private readonly string CS_Cancel = "Cancel";
        private readonly string CS_TypeFewLetters = "TypeFewLetters";
        private readonly string CS_ClickMaterialListedBelow = "ClickMaterialListedBelow";
        private readonly string CS_DAT_PDA_ASME = "DAT\\PDA\\ASME";
        private readonly string CS_ASME = "ASME";
        private readonly string CS_ClickItemAndClickSet = "ClickItemAndClickSet";
        private readonly string CS_SearchForMaterial = "Search For Material";
        /// <summary>
        /// The variables being edited; MatItems is built from them in the same order, and
        /// SaveChanges relies on that order.
        /// </summary>
        private readonly List<IATVScalar> _Variables = null;
         /// <summary>
         /// Optional captions, used only when their count equals the variable count.
         /// </summary>
         private readonly List<string> _ColDesc = null;
         internal bool DatabaseError;
         private ObservableCollection<MatItem> _MatItems = new ObservableCollection<MatItem>();
         private readonly IATVApp mApp = null;
         private readonly IATVService mServer = null;
 
         private readonly CGeneralSearchModel CGSModel;
         private readonly CGeneralSearchViewModel CGSViewModel;
 
         private CAdvancedSearchModel AdvancedSeachModel;
         private CAdvancedSearchViewModel AdvancedSeachViewModel;
  
         private MatItem _SelectedMatItem = null;
         private bool _AdvancedTabIsEnabled;
         private bool _SetIsenabled;
         private bool _ClearIsenabled;
         private int _SelectedTabIndex;
 
         private RelayCommand _SetCommand;
         private RelayCommand _ClearCommand;
         private RelayCommand _SearchOKCommand;        
 
         public SearchMatDBViewModel(IATVApp pApp, List<IATVScalar> colVar)
             : this(pApp, colVar, null)
        { 
        }

        /// <summary>
        /// When pApp or its service is missing, the constructor stops after storing the arguments,
        /// so no captions, rows or search view models are created and CGSViewModel stays null.
        /// </summary>
        public SearchMatDBViewModel(IATVApp pApp, List<IATVScalar> colVar, List<string> colDesc)
        {
            mApp = pApp;
            _Variables = colVar;
            _ColDesc = colDesc;

            if (mApp == null)
            {
                return;
            }

            mServer = pApp.ATVService as IATVService;
            if (mServer == null)
            {
                return;
            }

            // SetCaption and SetItems need mServer, and CGSViewModel must exist before
            // EnableAdvancedSearch reads its database selection.
            SetCaption();
            SetItems();

            CGSModel = new CGeneralSearchModel(mApp, 0);
            CGSViewModel = new CGeneralSearchViewModel(CGSModel);
            CGSViewModel.SelectionItemChanged += SourceSelectionItemChanged;
            CGSViewModel.MatDatabase.SelectionItemChanged += MatDatabase_SelectionItemChanged;
            SetupAdvancedSearch();
            EnableAdvancedSearch();
                    
        }

        /// <summary>
        /// A new database choice re-evaluates the advanced tab and turns Set off until a material
        /// is selected again.
        /// </summary>
        void MatDatabase_SelectionItemChanged(object sender, EDRComboBoxViewModel.SelectionChangedEventArgs e)
        {
            EnableAdvancedSearch();
            SetIsenabled = false;
        }

        #region Tab-Advanced
        /// <summary>
        /// Enabled only when the chosen database is the Edrmatdb material database and the server
        /// reports an ASME year above zero; any other choice, or no choice, disables the tab.
        /// </summary>
        private void EnableAdvancedSearch()
        {
            if (CGSViewModel.MatDatabase.Selection != null && CGSViewModel.MatDatabase.Selection.KeyInServer == (int)BelneLia.DataTypes.DocumentType.MaterialDatabase.Edrmatdb &&
                mServer.ASMEMatYear > 0)
            {
                AdvancedTabIsEnabled = true;
            }
            else
            {
                AdvancedTabIsEnabled = false;
            }
        }

        /// <summary>
        /// Handles selection changes from both search view models: if rows exist, Set is turned on
        /// and the first row is selected when none is; with no rows Set is turned off.
        /// </summary>
        void SourceSelectionItemChanged(object sender, EventArgs e)
        {
            if (MatItems != null && MatItems.Count > 0)
            {
                if (SelectedMatItem == null)
                {
                    SelectedMatItem = MatItems[0];
                }
                SetIsenabled = true;
            }
            else
            {
                SetIsenabled = false;
            }
        }
        #endregion

        #region Caption
        /// <summary>
        /// Most captions come from mServer.GetLabel, keyed by the application name or by "Other";
        /// the Selected Material header falls back to a localized resource when the label comes
        /// back unchanged as its key.
        /// </summary>
        private void SetCaption()
        {
            ComponentHeader = mServer.GetLabel(mApp.Name, CS_Component, mApp.Language);
            SelectedMaterialHeader = mServer.GetLabel(mApp.Name, CS_SelectedMaterial, mApp.Language);
            if (SelectedMaterialHeader.Equals(CS_SelectedMaterial))
            {
                SelectedMaterialHeader = Resources.Localization.TeamsViews.col_SelectedMaterial;
            }
            NoHeader = CS_No;
            CmdSetCaption = CS_Set;
            CmdClearCaption = CS_Clear;
            OKCaption = mServer.GetLabel(mApp.Name, CS_OK, mApp.Language);
            CancelCaption = mServer.GetLabel(mApp.Name, CS_Cancel, mApp.Language);
            ClickItemAndClickSet = mServer.GetLabel(CS_Other, CS_ClickItemAndClickSet, mApp.Language);
            SearchMatDBCaption = mServer.GetLabel(CS_Other, CS_SearchForMaterial, mApp.Language);
        }
        #endregion

        #region common
        /// <summary>
        /// Rebuilds MatItems from the variables, one row per variable in the same order. The
        /// caption comes from _ColDesc[i] when both lists have the same length, otherwise from
        /// mServer.GetCaption; with 3 variables and 2 descriptions, all 3 captions come from the
        /// server.
        /// </summary>
        private void SetItems()
        {
            if (_Variables == null)
                return;

            if (MatItems != null && MatItems.Count > 0)
            {
                MatItems.Clear();
            }
            for (int i = 0; i < _Variables.Count; i++)
            {
                MatItem matItem = new MatItem();
                string varDescription = string.Empty;
                if (_ColDesc == null || _ColDesc.Count != _Variables.Count)
                {
                    //caption is the old routine                    
                    varDescription = mServer.GetCaption(mApp.Name, _Variables[i].VName, mApp.Language, false);                   
                }
                else
                {
                    //caption is the new routine
                    varDescription = _ColDesc[i];                    
                }                
                matItem.Component = varDescription;
                matItem.SelectedMaterial = _Variables[i].Text;
                matItem.No = _Variables[i].szValue;
                MatItems.Add(matItem);                
            }
        }
        #endregion

        #region Advanced Search
        /// <summary>
        /// Builds the advanced search from the server's ASME year: with year N the document name is
        /// ASMEN and the data folder is GetPath() followed by DAT\PDA\ASMEN\. It is built even when
        /// the year is 0, and EnableAdvancedSearch then keeps the tab disabled.
        /// </summary>
        private void SetupAdvancedSearch()
        {
            string path = string.Empty;
            string asmeDoc = string.Empty;
            string mechDiv = string.Empty;
            string typeFewLetters = (mApp.ATVService as IATVService).GetLabel("", CS_TypeFewLetters, mApp.Language);
            string clickMaterialListed = (mApp.ATVService as IATVService).GetLabel("", CS_ClickMaterialListedBelow, mApp.Language);

            asmeDoc = CS_ASME + mServer.ASMEMatYear;
            path = mServer.GetPath() + CS_DAT_PDA_ASME + mServer.ASMEMatYear + "\\";

            mechDiv = mServer.GetMechDivision();

            AdvancedSeachModel = new CAdvancedSearchModel(path, asmeDoc, typeFewLetters, clickMaterialListed, mechDiv);
            AdvancedSeachViewModel = new CAdvancedSearchViewModel(AdvancedSeachModel);
            AdvancedSeachViewModel.SelectionItemChanged += SourceSelectionItemChanged;
            AdvancedSeachViewModel.NewSearchButtonClicked += AdvancedSeachViewModel_NewSearchButtonClicked;
        }

        /// <summary>
        /// A new advanced search drops the earlier match, so Set stays off until a new match is
        /// selected.
        /// </summary>
        void AdvancedSeachViewModel_NewSearchButtonClicked(object sender, EventArgs e)
        {
            SetIsenabled = false;
        }
        #endregion

        #region Saving Changes
        /// <summary>
        /// Writes each row's material text and number back to the variable with the same index;
        /// MatItems must have at least as many rows as there are variables, as SetItems builds
        /// them.
        /// </summary>
        private void SaveChanges()
        {

            if (_Variables == null || MatItems == null)
                return;
            for (int i = 0; i < _Variables.Count; i++)
            {
                _Variables[i].Text = MatItems[i].SelectedMaterial;
                _Variables[i].szValue = MatItems[i].No;
            }
        }
        #endregion

        #region General Properties
        public string ComponentHeader { get; set; }
        public string SelectedMaterialHeader { get; set; }
        public string NoHeader { get; set; }

        public string CmdSetCaption { get; set; }
        public string CmdClearCaption { get; set; }
        public string OKCaption { get; set; }
        public string CancelCaption { get; set; }
        public string ClickItemAndClickSet { get; set; }
        public string SearchMatDBCaption { get; set; }
        #endregion

        #region Main Properties
        /// <summary>
        /// Changing the row recomputes SetIsenabled for the active tab: Set needs a selected row
        /// and a selection in that tab's search, a material on tab 0 or a match on tab 1.
        /// </summary>
        public MatItem SelectedMatItem
        {
            get { return _SelectedMatItem; }
            set
            {
                if (_SelectedMatItem == value)
                    return;
                _SelectedMatItem = value;
                if(SelectedTabIndex==0)
                {
                    if(CGSViewModel.SelectedMaterialDataItem != null && MatItems != null && SelectedMatItem != null)
                    {
                        SetIsenabled = true;
                    }
                    else
                    {
                        SetIsenabled = false;
                    }
                }
                if (SelectedTabIndex == 1)
                {
                    if (AdvancedSeachViewModel.SelectedMatchListItem != null && MatItems != null && SelectedMatItem != null)
                    {
                        SetIsenabled = true;
                    }
                    else
                    {
                        SetIsenabled = false;
                    }
                }

                // Clear is turned on for any change of row, even to null; Clear itself then does
                // nothing.
                ClearIsenabled = true;
                Notify("SelectedMatItem");
            }
        }

        public bool AdvancedTabIsEnabled
        {
            get { return _AdvancedTabIsEnabled; }
            set
            {
                _AdvancedTabIsEnabled = value;
                Notify("AdvancedTabIsEnabled");
            }
        }

        public bool SetIsenabled
        {
            get { return _SetIsenabled; }
            set
            {              
                _SetIsenabled = value;
                Notify("SetIsenabled");
            }
        }

        public bool ClearIsenabled
        {
            get { return _ClearIsenabled; }
            set
            {
                _ClearIsenabled = value;
                Notify("ClearIsenabled");
            }
        }

        /// <summary>
        /// Switching tabs recomputes SetIsenabled from the new tab's search selection; any tab
        /// other than 0 or 1 turns Set off.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                if (_SelectedTabIndex == value)
                    return;
                _SelectedTabIndex = value;
                if (SelectedTabIndex == 0)
                {
                    if (CGSViewModel.SelectedMaterialDataItem != null && MatItems != null && SelectedMatItem != null)
                    {
                        SetIsenabled = true;
                    }
                    else
                    {
                        SetIsenabled = false;
                    }
                }
                else if (SelectedTabIndex == 1)
                {
                    if (AdvancedSeachViewModel.SelectedMatchListItem != null && MatItems != null && SelectedMatItem != null)
                    {
                        SetIsenabled = true;
                    }
                    else
                    {
                        SetIsenabled = false;
                    }
                }
                else
                {
                    SetIsenabled = false;
                }
                Notify("SelectedTabIndex");
            }
        }
        #endregion

        #region Main Control Declaration
        /// <summary>
        /// Exposed as object so each search control's DataContext can be bound to it; both are null
        /// when the constructor stopped early.
        /// </summary>
        public object CGeneralSearchCtlDataContext
        {
            get
            {
                return CGSViewModel;
            }
        }

        public object CAdvancedSearchDataContext
        {
            get
            {
                return AdvancedSeachViewModel;
            }
        }

        public ObservableCollection<MatItem> MatItems
        {
            get { return _MatItems; }
            set
            {
                _MatItems = value;
            }
        }

        #endregion

        #region Set Command
        /// <summary>
        /// Created on first access; CanSet always allows it, so whether Set can be used is shown
        /// through SetIsenabled.
        /// </summary>
        public ICommand SetCommand
        {
            get
            {
                if (_SetCommand == null)
                {
                    _SetCommand = new RelayCommand(
                          param => SetExcute()
                          , param => CanSet()
                          );
                }
                return _SetCommand;
            }
        }

        private bool CanSet()
        {
            return true;
        }

        /// <summary>
        /// Copies the material picked in the active tab into the selected row, found by IndexOf:
        /// the general search gives MaterialName and MaterialNo, the advanced search gives
        /// BJACMatName and BJACNo. Without a search selection or a selected row nothing changes.
        /// </summary>
        private void SetExcute()
        {
            if(SelectedTabIndex==0)
            {
                if (CGSViewModel.SelectedMaterialDataItem == null || MatItems == null || SelectedMatItem == null)
                    return;
                int index = MatItems.IndexOf(SelectedMatItem);
                MatItems[index].SelectedMaterial = CGSViewModel.SelectedMaterialDataItem.MaterialName;
                MatItems[index].No = CGSViewModel.SelectedMaterialDataItem.MaterialNo;
            }
            if (SelectedTabIndex == 1) //Advanced tab
            {
                if (AdvancedSeachViewModel.SelectedMatchListItem == null || MatItems == null || SelectedMatItem == null)
                    return;
                int index = MatItems.IndexOf(SelectedMatItem);
                MatItems[index].SelectedMaterial = AdvancedSeachViewModel.SelectedMatchListItem.BJACMatName;
                MatItems[index].No = AdvancedSeachViewModel.SelectedMatchListItem.BJACNo;
            }
        }
        #endregion

        #region Clear Command
        public ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new RelayCommand(
                          param => Clear()
                          , param => CanClear()
                          );
                }
                return _ClearCommand;
            }
        }

        private bool CanClear()
        {
            return true;
        }

        /// <summary>
        /// Empties the selected row's material and number; the variable itself changes only if
        /// SearchOK later saves.
        /// </summary>
        private void Clear()
        {
            if (MatItems == null || SelectedMatItem == null)
                return;
            int index = MatItems.IndexOf(SelectedMatItem);
            MatItems[index].SelectedMaterial = string.Empty;
            MatItems[index].No = string.Empty;
        }
        #endregion

        #region Search-OK Command
        public ICommand SearchOKCommand
        {
            get
            {
                if (_SearchOKCommand == null)
                {
                    _SearchOKCommand = new RelayCommand(
                          param => SearchOKExecute()
                          , param => CanSearchOK()
                          );
                }
                return _SearchOKCommand;
            }
        }

        private bool CanSearchOK()
        {
            return true;
        }

        /// <summary>
        /// Saves every row back to the variables first, then unloads the general search model.
        /// </summary>
        void SearchOKExecute()
        {
            SaveChanges();
            CGSModel.UnloadControl();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the general search view model and detaches this object's handlers from it; does
        /// nothing when the constructor stopped before creating it.
        /// </summary>
        public void Dispose()
        {
            if (CGSViewModel != null)
            {
                CGSViewModel.Dispose();

                CGSViewModel.SelectionItemChanged -= SourceSelectionItemChanged;
                CGSViewModel.MatDatabase.SelectionItemChanged -= MatDatabase_SelectionItemChanged;
            }

        }
        #endregion
    }
}
