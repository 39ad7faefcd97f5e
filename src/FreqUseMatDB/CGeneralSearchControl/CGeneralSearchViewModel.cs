/*
 * View model for a general material search. It offers three combo boxes that choose the database,
 * material class and material type, plus an option box that switches between prefix and substring
 * matching. Each combo change stores the new key on the shared CGeneralSearchModel, reruns
 * model.SearchDatabase and copies the model's result list into _Items. SearchItem then filters
 * _Items into the bound MaterialDataItems list by the text in SearchText. Selection changes are
 * passed on through SelectionItemChanged. Dispose detaches the handlers the constructor attached.
 */
using System;
using System.IO;
using System.Resources;
using ATVInterfacesVB;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using System.Collections.ObjectModel;


namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl
{
    /// <summary>
    /// Binds a CGeneralSearchModel to the search view. The model holds the current database, class,
    /// type and search option, and this class writes those values back whenever the user changes
    /// them.
    /// </summary>
    internal class CGeneralSearchViewModel : Base.NotifiableBase, IDisposable
    {
        /// <summary>
        /// Application object taken from the model. It supplies the label service and language for
        /// captions and is passed to every control view model this class builds.
        /// </summary>
        private readonly IATVApp mApp;

        private readonly CGeneralSearchModel model;

        /// <summary>
        /// All Information in this database
        /// </summary>
        private readonly MaterialDataItems _Items;

        #region Define Variables
        /// <summary>
        /// _LetterIsChecked and _StringIsChecked are always set as opposites by the constructor and
        /// the option handler. They pick prefix or substring matching in SearchItem.
        /// </summary>
        private bool _StringIsChecked;
        /// <summary>
        /// Set after a combo change reloads the list. It lets the next SearchItem with empty text
        /// leave the fresh list as it is, and SearchItem then clears it.
        /// </summary>
        private bool listJustLoaded;
        private MaterialDataItems _MaterialDataItems;
        private MaterialDataItem _SelectedMaterialDataItem;
        private string _TypeFewLetters;
        private string _ClickMaterialListedBelow;
        private string _FraSearchBy;
        private string _MaterialName;
        private string _SearchText = String.Empty;
        private string _No;
        private string _Type;
        private string _Class;
        private bool _LetterIsChecked = true;
        #endregion Define Variables

        #region Define Events
        /// <summary>
        /// Raised when SelectedMaterialDataItem changes to a different, non-null item.
        /// </summary>
        public event EventHandler<EventArgs> SelectionItemChanged;
        /// <summary>
        /// Raised after the search option changes and the matching-mode flags are updated.
        /// </summary>
        public event EventHandler<EventArgs> OptionChanged;

        #endregion Define Events

        #region Define CaptionVariables


        /// <summary>
        /// Keys passed to the label service in SetCaptions. CS_No is used as the caption text
        /// itself, not looked up.
        /// </summary>
        private readonly string CS_Class = "Class";//Class
        private readonly string CS_Type = "Type";//Type
        private readonly string CS_No = "No";
        private readonly string CS_MaterialName = "MaterialName";//MaterialName
        private readonly string CS_SearchDataFrom = "SearchDataFrom";
        private readonly string CS_TypeFewLetters = "TypeFewLetters";
        private readonly string CS_ClickMaterialListedBelow = "ClickMaterialListedBelow";
        private readonly string CS_ClickList = "ClickList";

        #endregion Define CaptionVariables

        #region Constructors
        /// <summary>
        /// Reads the search option and the loaded items from the model, fetches captions, then
        /// builds the four control view models and attaches their handlers. SetCaptions runs before
        /// _MaterialDataItems is set and reads only mApp and model.mFunc.
        /// </summary>
        public CGeneralSearchViewModel(CGeneralSearchModel Model)
        {
            model = Model;
            mApp = Model.mApp;

            _LetterIsChecked = true;
            SetCaptions();
            _MaterialDataItems = model.mMaterialDataItems;

            _Items = new MaterialDataItems();
            // The loop bound reads the MaterialDataItems property, which by this point returns the
            // model's list just stored in _MaterialDataItems.
            for (int i = 0; i < MaterialDataItems.Count; i++)
            {
                _Items.Add(model.mMaterialDataItems[i]);
            }
            // CurrentSearchOption 1 means match from the start of the name. Any other value means
            // match anywhere in the name.
            if (model.CurrentSearchOption == 1)
            {
                _LetterIsChecked = true;
                _StringIsChecked = false;
            }
            else
            {
                _LetterIsChecked = false;
                _StringIsChecked = true;
            }

            #region InitialMatDatabase
            // Each control block swallows its own exception. If building a control fails, that
            // property stays null, its handler is not attached, and the other controls are still
            // built.
            try
            {
                // The property bag sets element 0 of the variable, a 120-unit caption width, no
                // caption and no image.
                EDRPropertyBag Context = new EDRPropertyBag();
                Context.WriteProperty("Variable", "MatDatabase");
                Context.WriteProperty("ElementInArray", 0);
                Context.WriteProperty("CaptionWidth", 120);
                Context.WriteProperty("CaptionVisibility", CBCaptionStyle.NoCaption);
                Context.WriteProperty("ImageHeight", 0);
                Context.WriteProperty("ImageWidth", 0);
                MatDatabase = EDRComboBoxViewModel.GetEDRComboBoxViewModel(mApp, Context);
                MatDatabase.SelectionItemChanged += _MatDatabase_SelectionItemChanged;
            }
            catch
            {
            }
            #endregion

            #region InitialMatClass
            try
            {
                EDRPropertyBag Context = new EDRPropertyBag();
                Context.WriteProperty("Variable", "MatClass");
                Context.WriteProperty("ElementInArray", 0);
                Context.WriteProperty("CaptionWidth", 120);
                Context.WriteProperty("CaptionVisibility", CBCaptionStyle.NoCaption);
                Context.WriteProperty("ImageHeight", 0);
                Context.WriteProperty("ImageWidth", 0);
                MatClass = EDRComboBoxViewModel.GetEDRComboBoxViewModel(mApp, Context);
                MatClass.SelectionItemChanged += _MatClass_SelectionItemChanged;
            }
            catch
            {
            }
            #endregion
            #region InitialMatType
            try
            {
                EDRPropertyBag Context = new EDRPropertyBag();
                Context.WriteProperty("Variable", "MatType");
                Context.WriteProperty("ElementInArray", 0);
                Context.WriteProperty("CaptionWidth", 120);
                Context.WriteProperty("CaptionVisibility", CBCaptionStyle.NoCaption);
                Context.WriteProperty("ImageHeight", 0);
                Context.WriteProperty("ImageWidth", 0);
                MatType = EDRComboBoxViewModel.GetEDRComboBoxViewModel(mApp, Context);
                MatType.SelectionItemChanged += _MatType_SelectionItemChanged;
            }
            catch
            {
            }
            #endregion

            #region InitialSearchOption
            try
            {
                EDRPropertyBag Context = new EDRPropertyBag();
                Context.WriteProperty("Variable", "SearchOption");
                Context.WriteProperty("ElementInArray", 0);
                SearchOption = new EDROptionBoxViewModel(mApp, Context);
                SearchOption.SelectionItemChanged += _SearchOption_SelectionItemChanged;
            }
            catch
            {
            }
            #endregion
        }
        #endregion Constructors

        #region Event Handlers
        private void _SearchOption_SelectionItemChanged(object sender, EDROptionBoxViewModel.SelectionChangedEventArgs e)
        {
            // The option box keys start at 0 while the model's option starts at 1, so key 0
            // becomes option 1 (prefix) and key 1 becomes option 2 (substring).
            model.CurrentSearchOption = e.SelectionItemKey + 1;
            if (model.CurrentSearchOption == 1)
            {
                _LetterIsChecked = true;
                _StringIsChecked = false;
            }
            else
            {
                _LetterIsChecked = false;
                _StringIsChecked = true;
            }
            if (OptionChanged != null)
            {
                OptionChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Reloads only when the chosen type key differs from the model's current one. Picking the
        /// same entry again therefore keeps the present list and any filtering already applied.
        /// </summary>
        private void _MatType_SelectionItemChanged(object sender, EDRComboBoxViewModel.SelectionChangedEventArgs e)
        {
            if (MatType.Selection != null)
            {
                if (MatType.Selection.KeyInServer != model.CurrentDatabaseTypeNo)
                {
                    model.CurrentDatabaseTypeNo = MatType.Selection.KeyInServer;
                    // An empty search string reloads every material for the new type.
                    // listJustLoaded then stops the next empty-text SearchItem from touching that
                    // list.
                    model.SearchDatabase("");
                    MaterialDataItems = model.mMaterialDataItems;
                    listJustLoaded = true;
                    // _Items is emptied before refilling, so it always mirrors exactly the latest
                    // result of SearchDatabase.
                    if (_Items.Count > 0)
                    {
                        _Items.Clear();
                    }
                    for (int i = 0; i < MaterialDataItems.Count; i++)
                    {
                        _Items.Add(model.mMaterialDataItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the type handler, keyed on the class selection. Like the type handler, it
        /// leaves SearchText unchanged.
        /// </summary>
        private void _MatClass_SelectionItemChanged(object sender, EDRComboBoxViewModel.SelectionChangedEventArgs e)
        {
            if (MatClass.Selection != null)
            {
                if (MatClass.Selection.KeyInServer != model.CurrentDatabaseClassNo)
                {
                    model.CurrentDatabaseClassNo = MatClass.Selection.KeyInServer;
                    model.SearchDatabase("");
                    MaterialDataItems = model.mMaterialDataItems;
                    listJustLoaded = true;
                    if (_Items.Count > 0)
                    {
                        _Items.Clear();
                    }
                    for (int i = 0; i < MaterialDataItems.Count; i++)
                    {
                        _Items.Add(model.mMaterialDataItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads when a different database is chosen and also clears SearchText. When model.mFunc
        /// is 1, choosing the "All" entry is ignored before any state changes, so the previous
        /// database stays current.
        /// </summary>
        private void _MatDatabase_SelectionItemChanged(object sender, EDRComboBoxViewModel.SelectionChangedEventArgs e)
        {
            if (MatDatabase.Selection != null)
            {
                if (model.mFunc == 1)
                {
                    if (MatDatabase.Selection.KeyInServer == (int)DatabaseNo.All)
                        return;
                }
                if (MatDatabase.Selection.KeyInServer != model.CurrentDatabaseNo)
                {
                    model.CurrentDatabaseNo = MatDatabase.Selection.KeyInServer;
                    model.SearchDatabase("");
                    MaterialDataItems = model.mMaterialDataItems;
                    SearchText = "";
                    listJustLoaded = true;
                    if (_Items.Count > 0)
                    {
                        _Items.Clear();
                    }
                    for (int i = 0; i < MaterialDataItems.Count; i++)
                    {
                        _Items.Add(model.mMaterialDataItems[i]);
                    }

                }
            }
        }

        #endregion Event Handlers

        #region private and internal methods
        /// <summary>
        /// Lets the model query again with a text and a start-with flag, then refreshes both the
        /// bound list and _Items from the model's result. Unlike the combo handlers, it does not
        /// set listJustLoaded.
        /// </summary>
        internal void resizelist(string text, bool startwith)
        {
            model.SearchDatabase(text, startwith);
            MaterialDataItems = model.mMaterialDataItems;
            if (_Items.Count > 0)
            {
                _Items.Clear();
            }
            for (int i = 0; i < MaterialDataItems.Count; i++)
            {
                _Items.Add(model.mMaterialDataItems[i]);
            }

        }
        #endregion private and internal methods

        #region Public Properties
        public EDRComboBoxViewModel MatDatabase { get; private set; }
        public EDRComboBoxViewModel MatClass { get; private set; }
        public EDRComboBoxViewModel MatType { get; private set; }
        public EDROptionBoxViewModel SearchOption { get; private set; }
        /// <summary>
        /// Raises a change notification only when the text really changes.
        /// </summary>
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                if(_SearchText ==value)
                {
                    return;
                }

                _SearchText = value;
                Notify("SearchText");
            }
        }
        /// <summary>
        /// Assigning here always raises a notification, even when the same collection is set again.
        /// </summary>
        public MaterialDataItems MaterialDataItems
        {
            get { return _MaterialDataItems; }
            set
            {
                _MaterialDataItems = value;
                Notify("MaterialDataItems");
            }
        }
        /// <summary>
        /// Notify runs on every assignment, but SelectionItemChanged fires only when the item
        /// differs from the current one and is not null. Clearing the selection is therefore never
        /// reported through that event.
        /// </summary>
        public MaterialDataItem SelectedMaterialDataItem
        {
            get { return _SelectedMaterialDataItem; }
            set
            {
                if (_SelectedMaterialDataItem != value)
                {
                    _SelectedMaterialDataItem = value;
                    if (SelectionItemChanged != null && _SelectedMaterialDataItem != null)
                    {
                        SelectionItemChanged(this, new EventArgs());
                    }
                }
                Notify("SelectedMaterialDataItem");
            }
        }
        public string TypeFewLetters
        {
            get { return _TypeFewLetters; }
            set
            {
                _TypeFewLetters = value;
                Notify("TypeFewLetters");
            }
        }
        public string ClickMaterialListedBelow
        {
            get { return _ClickMaterialListedBelow; }
            set
            {
                _ClickMaterialListedBelow = value;
                Notify("ClickMaterialListedBelow");
            }
        }
        public string FraSearchBy
        {
            get { return _FraSearchBy; }
            set
            {
                _FraSearchBy = value;
                Notify("FraSearchBy");
            }
        }
        public string MaterialName
        {
            get { return _MaterialName; }
            set
            {
                _MaterialName = value;
                Notify("MaterialName");
            }
        }
        public string No
        {
            get { return _No; }
            set
            {
                _No = value;
                Notify("No");
            }
        }
        public string Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                Notify("Type");
            }
        }
        public string Class
        {
            get { return _Class; }
            set
            {
                _Class = value;
                Notify("Class");
            }
        }
        #endregion Public Properties

        #region Public Operations
        /// <summary>
        /// Detaches the handlers attached in the constructor from all four control view models.
        /// </summary>
        public void Dispose()
        {
            MatDatabase.SelectionItemChanged -= _MatDatabase_SelectionItemChanged;
            MatClass.SelectionItemChanged -= _MatClass_SelectionItemChanged;
            MatType.SelectionItemChanged -= _MatType_SelectionItemChanged;
            SearchOption.SelectionItemChanged -= _SearchOption_SelectionItemChanged;

        }
        #endregion Public Operations

        #region Private Operations
        /// <summary>
        /// Loads the localized captions from the application's label service using the app name, a
        /// key and the current language. Nothing happens when mApp is null. Backing fields are
        /// written directly, so no change notifications are raised.
        /// </summary>
        private void SetCaptions()
        {
            if(mApp == null)
            {
                return;
            }
            IATVService service = mApp.ATVService as IATVService;
            _TypeFewLetters = service.GetLabel(mApp.Name, CS_TypeFewLetters, mApp.Language);
            _ClickMaterialListedBelow = service.GetLabel(mApp.Name, CS_ClickMaterialListedBelow, mApp.Language);
            if (model.mFunc == 1)
            {
                // When model.mFunc is 1, the ClickList label replaces the one read just above.
                _ClickMaterialListedBelow = service.GetLabel(mApp.Name, CS_ClickList, mApp.Language);
            }
            _FraSearchBy = service.GetLabel(mApp.Name, CS_SearchDataFrom, mApp.Language);
            _MaterialName = service.GetLabel(mApp.Name, CS_MaterialName, mApp.Language);
            _No = CS_No;
            _Type = service.GetLabel(mApp.Name, CS_Type, mApp.Language);
            _Class = service.GetLabel(mApp.Name, CS_Class, mApp.Language);
        }

        /// <summary>
        /// Filters _Items into MaterialDataItems by SearchText, ignoring case through ToUpper, and
        /// selects the first match. Only one of the two blocks runs, because the two flags are
        /// always opposite.
        /// </summary>
        private void SearchItem()
        {
            if(this.MaterialDataItems == null )
            {
                return;
            }
            // Right after a reload with empty text, the list is left untouched and the flag is
            // reset. Empty text with the flag clear still refills the list, since IndexOf("")
            // returns 0 and every item matches in both modes.
            if (listJustLoaded && String.IsNullOrEmpty(SearchText))
            {
                listJustLoaded = false;
                return;
            }
            this.MaterialDataItems.Clear();
            if (_LetterIsChecked)
            {
                for (int i = 0; i < _Items.Count; i++)
                {
                    // Letter mode keeps names where the text starts at position 0. With "ca",
                    // "Carbon steel" matches but "Low carbon" does not, because its match is at
                    // index 4.
                    if (_Items[i].MaterialName.ToUpper().IndexOf(SearchText.ToUpper()) == 0)
                    {
                        this.MaterialDataItems.Add(_Items[i]);
                    }
                }
                if (this.MaterialDataItems.Count > 0)
                {
                    SelectedMaterialDataItem = this.MaterialDataItems[0];
                }
                Notify("MaterialDataItems");
            }
            if (_StringIsChecked)
            {
                for (int i = 0; i < _Items.Count; i++)
                {
                    // String mode accepts a match at any position, so with "ca" both "Carbon
                    // steel" and "Low carbon" are kept.
                    if (_Items[i].MaterialName.ToUpper().IndexOf(SearchText.ToUpper()) >= 0)
                    {
                        this.MaterialDataItems.Add(_Items[i]);
                    }
                }
                if (this.MaterialDataItems.Count > 0)
                {
                    SelectedMaterialDataItem = this.MaterialDataItems[0];
                }
                Notify("MaterialDataItems");
            }
        }
        #endregion Private Operations
    }

    #region Model of MaterialSearchControl
    /// <summary>
    /// One material entry with a name, number, type and class. Each property raises a change
    /// notification when set.
    /// </summary>
    public class MaterialDataItem : Base.NotifiableBase
    {
        private string _MaterialClass;
        private string _MaterialName;
        private string _MaterialNo;
        private string _MaterialType;
        public string MaterialName
        {
            get { return _MaterialName; }
            set
            {
                _MaterialName = value;
                Notify("MaterialName");
            }
        }
        public string MaterialNo
        {
            get { return _MaterialNo; }
            set
            {
                _MaterialNo = value;
                Notify("MaterialNo");
            }
        }
        public string MaterialType
        {
            get { return _MaterialType; }
            set
            {
                _MaterialType = value;
                Notify("MaterialType");
            }
        }
        public string MaterialClass
        {
            get { return _MaterialClass; }
            set
            {
                _MaterialClass = value;
                Notify("MaterialClass");
            }
        }
        /// <summary>
        /// Builds a new item with the same four string values. Later changes to one item do not
        /// affect the other.
        /// </summary>
        public MaterialDataItem Clone()
        {
            return new MaterialDataItem()
                {
                    MaterialName = MaterialName,
                    MaterialType = MaterialType,
                    MaterialNo = MaterialNo,
                    MaterialClass = MaterialClass
                };
        }
    }
    /// <summary>
    /// Named collection type for material entries. Binding to it follows the change notifications
    /// of ObservableCollection.
    /// </summary>
    public class MaterialDataItems : ObservableCollection<MaterialDataItem>
    {
    }
    #endregion Model of MaterialSearchControl

}
