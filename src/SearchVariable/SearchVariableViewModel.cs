/*
 * Searches one application object's variables for a text and exposes the matches as a bindable
 * collection for a WPF search window. Search(string) clears earlier results and starts a
 * BackgroundWorker. On that worker, Search(object, DoWorkEventArgs) walks the input and result
 * collections chosen by SearchInOptions. IsMatch builds candidate strings from a variable's name,
 * caption and formatted values, and ConstructVariableItem resolves the form location through
 * NavigatorDataManager, applies the scope filter and adds each unique item on the UI dispatcher.
 * Progress, range and the completion flag are published through notifying properties, and for the
 * app named by CS_Tasc, items from a search index are added before the scan.
 */
namespace BelneLia.EDR.Components.UtilityForms.SearchVariable
{
    using BelneLia.EDR.Components.UtilityForms.Base;
    using BelneLia.EDR.Infrastructure.CommonTools;
    using BelneLia.EDR.Infrastructure.CommonViewModel;
    using BelneLia.EDR.Infrastructure.DataAccess;
    using BelneLia.EDR.Infrastructure.ErrorReporter;
    using ATVInterfacesVB;
    using Microsoft.Practices.Composite.Regions;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Results live in two places: VariableItems is bound by the view, and _sdResult holds the same
    /// items by key to stop duplicates. Both are cleared together on the UI thread and filled from
    /// the worker thread.
    /// </summary>
    public class SearchVariableViewModel : NotifiableBase
    {
        #region Private Fields 

        /// <summary>
        /// Taken from App.ATVService in the constructor. When the app is null or the cast fails,
        /// the constructor returns early and leaves the navigator manager, captions, item
        /// collection and worker handlers unset.
        /// </summary>
        private readonly IATVService _atvService;
        /// <summary>
        /// Looked up from the service by the CS_UTILITIES name when the service is available.
        /// </summary>
        private IATVApp _UtilityApp = null;

        /// <summary>
        /// Keys handed to GetLabel, with CS_UTILITIES as the application name, to fetch localized
        /// window captions.
        /// </summary>
        private readonly string CS_SearchVariable = "SearchVariable";
        private readonly string CS_TypeFewLetters = "TypeFewLetters";
        private readonly string CS_CloseCaption = "Close";
        private readonly string CS_ClickVariableListedBelow = "ClickVariableListedBelow";
        private readonly string CS_UTILITIES = "UTILITIES";
        private readonly string CS_NumberOfCurves = "NumberOfCurves";
        /// <summary>
        /// Compared with App.Name to pick how many curve sets each stream has: these two apps read
        /// per-stream scalars named "NumCurv" plus a stream suffix.
        /// </summary>
        private readonly string CS_Tasc = "Tasc";
        private readonly string CS_Acol = "Acol";
        /// <summary>
        /// Compared with the result of IATVList.GetListIndex. When a combo value yields this index,
        /// it has no list entry and the code keeps the array's own text instead.
        /// </summary>
        private readonly int ATVUNDEFINEDINT = -30000;

        /// <summary>
        /// Written only by _SearchOption_SelectionItemChanged, which keeps the two check flags
        /// below mutually exclusive.
        /// </summary>
        private int _CurrentSearchOption;
        private bool _LetterIsChecked = true;
        private bool _StringIsChecked;
        private readonly NavigatorDataManager _NavigatorMgr;
        /// <summary>
        /// Denominator for the progress bar: the number of variables the current scope will visit
        /// plus any search-index items. It is recomputed on every run and reset by ClearResults.
        /// </summary>
        private int _TotalCount;
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Key is location plus caption with spaces removed. Only the key set matters here; display
        /// order follows insertion into VariableItems, not this dictionary's sort order.
        /// </summary>
        private readonly SortedDictionary<string, VariableItem> _sdResult = new SortedDictionary<string, VariableItem>();
        /// <summary>
        /// One worker is reused for every search. RunWorkerAsync throws InvalidOperationException
        /// if it is called while a previous run is still busy.
        /// </summary>
        private readonly BackgroundWorker m_bgBackWorker = new BackgroundWorker();

        #endregion Private Fields 

        #region Constructor 

        /// <summary>
        /// Order matters: the service must be resolved before the navigator manager and the
        /// captions, because both use it. The early returns leave VariableItems null and the worker
        /// without handlers.
        /// </summary>
        public SearchVariableViewModel(IATVApp app, IRegionManager regionManager)
        {
            this.App = app;
            this._regionManager = regionManager;
            if (null == this.App)
            {
                return;
            }

            this._atvService = this.App.ATVService as IATVService;
            if (null == this._atvService)
            {
                return;
            }

            // Built once from the constructor's service. Refresh swaps App but keeps this manager.
            this._NavigatorMgr = new NavigatorDataManager(this._atvService);

            if (this._atvService != null)
            {
                this._UtilityApp = this._atvService.GetAppByName(this.CS_UTILITIES);
            }

            // Needs both App and _atvService, which is why it comes after the null checks.
            this.SetCaptions();
            this.VariableItems = new VariableItems();
            // Handlers are attached exactly once here, so each run raises DoWork and
            // RunWorkerCompleted once.
            this.InitializeBackGroundWork();
        }

        private void InitializeBackGroundWork()
        {
            this.m_bgBackWorker.DoWork += new DoWorkEventHandler(this.Search);
            this.m_bgBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Search_Completed);
        }

        #endregion Constructor 

        #region Public Methods 

        #region Refresh 
        /// <summary>
        /// Acts only when a different application is passed. It switches App and reruns the search
        /// with the current trimmed SearchText. The service, navigator manager and captions stay as
        /// the constructor set them.
        /// </summary>
        public void Refresh(IATVApp app)
        {
            // Reset application if it is different
            if (this.App == app) return;

            this.App = app;
            var toSearch = this.SearchText.Trim();

            // Validate search text
            if (string.IsNullOrEmpty(toSearch))
            {
                // Empty or whitespace-only text is reported as an informational error, and the
                // previous results stay on screen.
                ErrorReporter.ReportError(CS_SearchVariable, ErrorLevel.Information, this.NullOrEmptyStringMsg, true, true, true);
                return;
            }
            this.Search(toSearch);
        }
        #endregion Refresh 

        #region IsMatch 

        /// <summary>
        /// Returns true when any candidate string built from the variable matches. Scalars are
        /// tried first, and arrays only if the object is not a scalar. The result is false for
        /// null, for any other type, or when no candidates exist, for example when all three
        /// "search for" flags are off.
        /// </summary>
        private bool IsMatch(string toSearch, object variable, bool isResultArray)
        {
            if (variable == null)
            {
                return false;
            }
            List<string> candidateToSearch = new List<string>();
            bool isValidVariable = false;
            var variableScalar = variable as IATVScalar;
            if (variableScalar != null)
            {
                isValidVariable = true;
                // Each enabled flag adds one candidate, so a scalar can contribute up to three
                // strings: name, caption and its value as text.
                if (this.IsSearchForVariableName)
                {
                    candidateToSearch.Add(variableScalar.Name);
                }
                if (this.IsSearchForLabel)
                {
                    string label = this._atvService.GetCaption(this.App.Name, variableScalar.Name, this.App.Language, false);
                    candidateToSearch.Add(label);
                }
                if (this.IsSearchForValue)
                {
                    candidateToSearch.Add(variableScalar.szValue);
                }
            }

            if (!isValidVariable)
            {
                var variableArray = variable as IATVArray;
                if (variableArray != null)
                {
                    isValidVariable = true;
                    if (this.IsSearchForVariableName)
                    {
                        candidateToSearch.Add(variableArray.Name);
                    }
                    if (this.IsSearchForLabel)
                    {
                        string label = this._atvService.GetCaption(this.App.Name, variableArray.Name, this.App.Language, false);
                        candidateToSearch.Add(label);
                    }
                    if (this.IsSearchForValue)
                    {
                        // Result arrays and input arrays are turned into text differently: result
                        // arrays add asterisk markers and format combo-edit numbers separately.
                        if (isResultArray)
                        {
                            this.GetResultArrayValue(toSearch, variableArray, candidateToSearch);
                        }
                        else
                        {
                            this.GetInputArrayValue(toSearch, variableArray, candidateToSearch);
                        }
                    }
                }
            }

            if (!isValidVariable || candidateToSearch.Count == 0)
            {
                return false;
            }

            foreach (string strToDo in candidateToSearch)
            {
                // Whole-word mode compares the entire candidate with the search text, ignoring
                // case when match-case is off. For search "temp" and candidate "OutletTemp", this
                // mode fails, while the substring mode below succeeds because "OUTLETTEMP"
                // contains "TEMP".
                if (this.IsSearchByMatchWholeWord)
                {
                    if (string.Compare(strToDo, toSearch, !this.IsSearchByMatchCase) == 0)
                    {
                        return true;
                    }
                }
                else
                {
                    // Both sides are upper-cased with the current culture so the ordinal Contains
                    // acts case-insensitively when match-case is off.
                    string newStrToDo = this.IsSearchByMatchCase ? strToDo : strToDo.ToUpper();
                    string newToSearch = this.IsSearchByMatchCase ? toSearch : toSearch.ToUpper();
                    if (newStrToDo.Contains(newToSearch))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A VType containing ';' carries a separate type per data set, and get_VTypes picks the
        /// one for dataSet. Otherwise one type applies to every set.
        /// </summary>
        protected string GetVType(IATVArray atvArray, short dataSet)
        {
            string vType = string.Empty;
            if (atvArray.VType.Contains(";"))
            {
                vType = atvArray.get_VTypes(dataSet);
            }
            else
            {
                vType = atvArray.VType;
            }

            return vType;
        }

        /// <summary>
        /// Maps the array's VType to a material kind: 1 for the generic material types, 2 for the
        /// gasket types and 0 for anything else. It then writes the looked-up material name into
        /// the row's Text, reading the raw value with set index 0.
        /// </summary>
        private void SetMatName(IATVArray atvArray, int row)
        {
            int materialKind = 0;
            if (atvArray.VType == "MatGeneric" || atvArray.VType == "MatGenericNoTeams" || atvArray.VType == "HTFSMatGeneric" || atvArray.VType == "HTFSMatGenericNoTeams")
            {
                materialKind = 1;
            }
            else if (atvArray.VType == "GasketMtl" || atvArray.VType == "HTFSGasketMtl")
            {
                materialKind = 2;
            }
            else
            {
                materialKind = 0;
            }

            string name = this._atvService.GetMaterialName(atvArray.get_szValues2((short)row, 0), (short)materialKind);
            atvArray.set_Text((short)row, name);
        }

        /// <summary>
        /// Appends display strings to internalList according to the array's control category.
        /// Simple arrays get the unit names of their UOM, combo arrays get the items of their
        /// per-set list, and any other category, or a null UOM or list, adds nothing.
        /// </summary>
        private void GetInternalList(IATVArray arr, short dataSet, List<string> internalList)
        {
            if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_SIMPLE))
            {
                IATVUOMCls unitsList = this._atvService.GetUom(arr.VType);
                if (unitsList == null)
                {
                    return;
                }

                for (int i = 0; i < unitsList.Count; i++)
                {
                    // Unit names are read from index 1 of the first dimension of the Coef
                    // two-dimensional array, one column per unit, with special unit codes replaced
                    // for display.
                    string itemValue = SpecialCharacterHelper.ReplaceUnitSpecialCode(((object[,])unitsList.Coef)[1, i].ToString(), false);
                    internalList.Add(itemValue);
                }
            }
            else if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBO))
            {
                IATVList list = EDRControlHelper.GetList(this._atvService, this.App, this.GetVType(arr, dataSet), this.App.Language);
                if (list == null)
                {
                    return;
                }

                for (int i = 0; i < list.Count; i++)
                {
                    // List items are fetched with i + 1, so item 1 of the list lands at index 0 of
                    // internalList.
                    internalList.Add(list.get_Items(i + 1).Item);
                }
            }
        }
        /// <summary>
        /// Collects the displayed text of every row of every curve set of an input array into
        /// strList. With streams, each stream j reads its own curve count: apps named by CS_Tasc
        /// use suffix HS for stream 1 and CS otherwise, and other apps use TS and OT. For example,
        /// a CS_Tasc app with two streams reads NumCurvHS and then NumCurvCS. Without streams, one
        /// NumberOfCurves scalar gives the count.
        /// </summary>
        private void GetInputArrayValue(string toSearch, IATVArray arr, List<string> strList)
        {
            string streamSuffix = string.Empty;
            IATVUOMCls Uoms = this._atvService.GetUom(arr.VType);
            // Holds the index of the array's unit within its UOM, or -1 when the type has no UOM.
            // It gates numeric formatting and is passed as the unit index to Trim_Renamed in some
            // branches.
            int decPlace = -1;
            if (Uoms != null)
            {
                decPlace = Uoms.GetUOMIndex(arr.Uom);
            }

            short lNoCurves = 0;
            if (this.App.NumberOfStreams > 0)
            {
                for (short j = 1; j <= this.App.NumberOfStreams; j++)
                {
                    if (this.App.Name == CS_Tasc)
                    {
                        streamSuffix = j == 1 ? "HS" : "CS";
                    }
                    else
                    {
                        streamSuffix = j == 1 ? "TS" : "OT";
                    }

                    // Any exception inside one stream, such as a missing scalar, a failed
                    // conversion or a bad list index, is swallowed. That ends that stream's
                    // remaining sets, keeps strings already added and moves on to the next stream.
                    try
                    {
                        if (this.App.Name == CS_Tasc || this.App.Name == CS_Acol)
                        {
                            lNoCurves = Convert.ToInt16(this.App.Scalars["NumCurv" + streamSuffix].get_Value(string.Empty));
                        }
                        else
                        {
                            // Non-Tasc/Acol apps keep one curve count per stream in the
                            // NumberOfCurves array, indexed by the stream number j.
                            lNoCurves = Convert.ToInt16(this.App.Arrays[CS_NumberOfCurves].get_Values(j, string.Empty));
                        }

                        //Note!! Don't invoke Arr.CalcArray here!!!!!!!!
                        //Invoking Arr.CalcArray could cause dirty state of some forms.

                        // get data by set
                        for (short set = 1; set <= lNoCurves; set++)
                        {
                            // Fetched per set because GetVType can return a different type for
                            // each data set.
                            IATVList list = EDRControlHelper.GetList(this._atvService, this.App, this.GetVType(arr, set), this.App.Language);
                            List<string> internalList = new List<string>();
                            if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBO))
                            {
                                this.GetInternalList(arr, set, internalList);
                            }

                            for (short row = 1; row <= arr.SizePerSet; row++)
                            {
                                string strToDo = string.Empty;
                                // The candidate text depends on the control category: combo shows
                                // list or material text, simple and combo-edit show the raw value,
                                // language shows the trimmed value, and anything else shows a
                                // value formatted through the UOM.
                                switch (arr.Category)
                                {
                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBO:
                                        // Looks up the raw stored value in the list. A defined
                                        // index selects the matching display entry built by
                                        // GetInternalList.
                                        int Index = list.GetListIndex(arr.get_szValues2(row, set));                             
                                        if (Uoms != null && arr.get_Text2(row, set) != "")
                                        {      
                                            strToDo = Uoms.Trim_Renamed(EDRControlHelper.CDouble(arr.get_Text2(row, set)), Uoms.GetUOMIndex(arr.Uom), false);
                                        }
                                        else
                                        {                                  
                                            strToDo = arr.get_Text2(row, set);                                        
                                        }
                                        if (Index != this.ATVUNDEFINEDINT)
                                        {                                
                                            strToDo = internalList[Index];
                                            // Writes the list entry back into the array's row
                                            // text, so a search changes the array's displayed text
                                            // as a side effect.
                                            arr.set_Text2(row, set, internalList[Index]);
                                        }
                                        else
                                        {
                                            // The value is not in the list, so the row is treated
                                            // as a material: SetMatName stores the material name
                                            // in the row text, which is then read back, formatted
                                            // through the UOM if one exists and the text is
                                            // non-empty.
                                            this.SetMatName(arr, row);
                                            if (Uoms != null && !string.IsNullOrEmpty(arr.get_Text2(row, set)))
                                            {
                                                strToDo = Uoms.Trim_Renamed(EDRControlHelper.CDouble(arr.get_Text2(row, set)), Uoms.GetUOMIndex(arr.Uom), false);
                                            }
                                            else
                                            {
                                                strToDo = arr.get_Text2(row, set);
                                            }
                                        }

                                        break;

                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_SIMPLE:
                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBOEDIT:
                                        strToDo = arr.get_szValues2(row, set);
                                        // Only the simple category is reformatted through the UOM,
                                        // and only when the value is non-blank and the unit was
                                        // found. Combo-edit values pass through unchanged.
                                        if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_SIMPLE) && !string.IsNullOrEmpty(strToDo.Trim()) && Uoms != null && decPlace != -1)
                                        {
                                            strToDo = Uoms.Trim_Renamed(EDRControlHelper.CDouble(strToDo), Uoms.GetUOMIndex(arr.Uom), false);
                                        }

                                        break;
                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_LANGUAGE:
                                        strToDo = arr.get_Values2(row, set, string.Empty).ToString().Trim();

                                        break;

                                    default:
                                        strToDo = arr.get_Values2(row, set, string.Empty).ToString().Trim();
                                        if (!string.IsNullOrEmpty(strToDo.Trim()) && Uoms != null && decPlace != -1)
                                        {
                                            strToDo = Uoms.Trim_Renamed(EDRControlHelper.CDouble(strToDo), Convert.ToInt16(decPlace), false);
                                        }
                                        break;
                                }

                                // Blank or whitespace-only texts are not added, so they can never
                                // match.
                                if (!string.IsNullOrEmpty(strToDo.Trim()))
                                {
                                    strList.Add(strToDo);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // No stream loop and no try/catch here, so an exception reaches IsMatch and the
                // worker. Because the final check does not trim, a whitespace-only value is added
                // in this branch.
                lNoCurves = Convert.ToInt16(this.App.Scalars[CS_NumberOfCurves].get_Value(string.Empty));
                for (short set = 1; set <= lNoCurves; set++)
                {
                    for (short row = 1; row <= arr.SizePerSet; row++)
                    {
                        string strToDo = arr.get_szValues2(row, set);
                        if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_SIMPLE) && !string.IsNullOrEmpty(strToDo.Trim()) && Uoms != null && decPlace != -1)
                        {
                            strToDo = Uoms.Trim_Renamed(EDRControlHelper.CDouble(strToDo), (short)decPlace, false);
                        }

                        if (!string.IsNullOrEmpty(strToDo))
                        {
                            strList.Add(strToDo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same stream and curve-set traversal as GetInputArrayValue, but for result arrays. Simple
        /// and combo-edit rows become text only when their value is numeric, and they carry a " *"
        /// suffix when the companion array flags the row.
        /// </summary>
        private void GetResultArrayValue(string toSearch, IATVArray arr, List<string> strList)
        {
            string streamSuffix = string.Empty;
            IATVUOMCls Uoms = this._atvService.GetUom(arr.VType);
            int decPlace = -1;
            if (Uoms != null)
            {
                decPlace = Uoms.GetUOMIndex(arr.Uom);
            }

            short lNoCurves = 0;
            if (this.App.NumberOfStreams > 0)
            {
                for (short j = 1; j <= this.App.NumberOfStreams; j++)
                {
                    if (this.App.Name == CS_Tasc)
                    {
                        streamSuffix = j == 1 ? "HS" : "CS";
                    }
                    else
                    {
                        streamSuffix = j == 1 ? "TS" : "OT";
                    }

                    try
                    {
                        if (this.App.Name == CS_Tasc || this.App.Name == CS_Acol)
                        {
                            lNoCurves = Convert.ToInt16(this.App.Scalars["NumCurv" + streamSuffix].get_Value(string.Empty));
                        }
                        else
                        {
                            lNoCurves = Convert.ToInt16(this.App.Arrays[CS_NumberOfCurves].get_Values(j, string.Empty));
                        }

                        // get data by set
                        for (short set = 1; set <= lNoCurves; set++)
                        {
                            // The companion result array is named after this one plus "Ast". Its
                            // CurrentSet is moved to the set being read so its row flags line up
                            // with this set.
                            IATVArray asterisk = this.App.ResultArrays[arr.Name + "Ast"];
                            if (asterisk != null)
                            {
                                asterisk.CurrentSet = set;
                            }

                            IATVList list = EDRControlHelper.GetList(this._atvService, this.App, this.GetVType(arr, set), this.App.Language);
                            List<string> internalList = new List<string>();
                            if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBO))
                            {
                                this.GetInternalList(arr, set, internalList);
                            }

                            for (short row = 1; row <= arr.SizePerSet; row++)
                            {
                                string strToDo = string.Empty;
                                switch (arr.Category)
                                {
                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_SIMPLE:
                                        // A flag value of "1", after trimming, marks the row:
                                        // Text2 becomes " *" and is appended to the number below.
                                        // For example, value 12.5 with flag "1" yields the
                                        // formatted number followed by " *". With no companion
                                        // array, Text2 keeps whatever it held.
                                        if (asterisk != null)
                                        {
                                            if (asterisk.get_szValues2(row, set).Trim() == "1")
                                            {
                                                arr.set_Text2(row, set, " *");
                                            }
                                            else
                                            {
                                                arr.set_Text2(row, set, string.Empty);
                                            }
                                        }

                                        strToDo = arr.get_szValues2(row, set);
                                        // Non-numeric values become empty and are then skipped, so
                                        // text in a numeric result row is never searched. Without
                                        // a UOM, the raw string is used before the marker is
                                        // appended.
                                        if (EDRControlHelper.IsNum(strToDo))
                                        {
                                            strToDo = (Uoms != null ? Uoms.Trim_Renamed(EDRControlHelper.CDouble(strToDo), (short)decPlace, false) : strToDo) + arr.get_Text2(row, set);
                                        }
                                        else
                                        {
                                            strToDo = string.Empty;
                                        }

                                        break;

                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBO:
                                        // Combo results use the row text, replaced and written
                                        // back with the list entry when the value is found. No UOM
                                        // formatting or material lookup applies here.
                                        int Index = list.GetListIndex(arr.get_szValues2(row, set));
                                        strToDo = arr.get_Text2(row, set);
                                        if (Index != this.ATVUNDEFINEDINT)
                                        {
                                            strToDo = internalList[Index];
                                            arr.set_Text2(row, set, internalList[Index]);
                                        }

                                        break;

                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_COMBOEDIT:
                                        // The same marker logic as the simple case, except that
                                        // the flag is compared untrimmed.
                                        if (asterisk != null)
                                        {
                                            if (asterisk.get_szValues2(row, set) == "1")
                                            {
                                                arr.set_Text2(row, set, " *");
                                            }
                                            else
                                            {
                                                arr.set_Text2(row, set, string.Empty);
                                            }
                                        }

                                        strToDo = arr.get_szValues2(row, set);
                                        if (EDRControlHelper.IsNum(strToDo))
                                        {
                                            // Numbers are formatted through the service's TrimNum
                                            // with a fixed second argument of 2 rather than
                                            // through the array's UOM.
                                            strToDo = this._atvService.TrimNum(EDRControlHelper.CDouble(strToDo), 2) + arr.get_Text2(row, set);
                                        }
                                        else
                                        {
                                            strToDo = string.Empty;
                                        }

                                        break;
                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_EDIT:
                                        strToDo = arr.get_szValues2(row, set);
                                        break;
                                    case (short)EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_LANGUAGE:
                                        // Language values are translated through the app's
                                        // vocabulary into the current language before matching.
                                        // Categories with no case here leave the text empty, and
                                        // nothing is added.
                                        strToDo = this._atvService.GetVocab(this.App.Name, arr.get_Values2(row, set, string.Empty).ToString().Trim(), this.App.Language);
                                        break;
                                }

                                if (!string.IsNullOrEmpty(strToDo.Trim()))
                                {
                                    strList.Add(strToDo);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Identical to the no-stream branch of GetInputArrayValue: no asterisk handling,
                // and only simple arrays are UOM-formatted.
                lNoCurves = Convert.ToInt16(this.App.Scalars[CS_NumberOfCurves].get_Value(string.Empty));
                for (short set = 1; set <= lNoCurves; set++)
                {
                    for (short row = 1; row <= arr.SizePerSet; row++)
                    {
                        string strToDo = arr.get_szValues2(row, set);
                        if (arr.Category == Convert.ToInt16(EDRConstants.BelneLia_EDR_Components_EDRArray.ControlType.CONTROL_TYPE_SIMPLE) && !string.IsNullOrEmpty(strToDo.Trim()) && Uoms != null && decPlace != -1)
                        {
                            strToDo = Uoms.Trim_Renamed(EDRControlHelper.CDouble(strToDo), (short)decPlace, false);
                        }
                        if(!string.IsNullOrEmpty(strToDo))
                        {
                            strList.Add(strToDo);
                        }
                    }
                }
            }
        }

        #endregion IsMatch 

        #region Construct VariableItem 

        /// <summary>
        /// Turns a matched scalar or array into a VariableItem. Scalars carry their value, while
        /// arrays leave VariableValue empty. The caption falls back to the name when the service
        /// returns none. The item is dropped when the navigator knows no form for the variable or
        /// when its location is outside the current scope.
        /// </summary>
        private void ConstructVariableItem(object variable)
        {
            string formName = "";
            string relativeLocation = "";
            int tabPosition = 0;
            VariableItem vi = new VariableItem();
            if (variable is IATVScalar)
            {
                IATVScalar iavsScalar = variable as IATVScalar;
                vi.Variable = iavsScalar;
                vi.VariableName = iavsScalar.Name;
                vi.VariableValue = iavsScalar.szValue;
            }
            else if (variable is IATVArray)
            {
                IATVArray iavaArray = variable as IATVArray;
                vi.Variable = iavaArray;
                vi.VariableName = iavaArray.Name;
            }

            vi.VariableCaption = this._atvService.GetCaption(this.App.Name, vi.VariableName, this.App.Language, false);
            if (string.IsNullOrEmpty(vi.VariableCaption))
            {
                vi.VariableCaption = vi.VariableName;
            }

            if (!this._NavigatorMgr.GetFormInfoByVariable(this.App.Name, vi.VariableName, out formName, out relativeLocation, out tabPosition))
            {
                return;
            }

            // The enum concatenates as its name, so the test looks for ".Results." in the
            // location. For example, "Main.Results.Summary" is kept under Results scope and
            // dropped under Input scope. All and Undefined keep every location.
            if (this.SearchInOptions == SearchInOption.Input)
            {
                if (relativeLocation.Contains("." + SearchInOption.Results + "."))
                {
                    return;
                }
            }
            else if (this.SearchInOptions == SearchInOption.Results)
            {
                if (!relativeLocation.Contains("." + SearchInOption.Results + "."))
                {
                    return;
                }
            }

            vi.FormName = formName;
            vi.VariableLocation = relativeLocation;
            vi.TabPosition = tabPosition;
            this.ConstructVariableItem(vi);
        }

        /// <summary>
        /// Derives the duplicate key from location and caption. For example, location "Form.Tab"
        /// and caption "Inlet Temp" give "Form.TabInletTemp". The first item with a given key wins,
        /// and captions differing only in spaces collapse into one entry.
        /// </summary>
        private void ConstructVariableItem(VariableItem vi)
        {
            var resultKey = vi.VariableLocation + vi.VariableCaption.Replace(" ", "");
            if (!this._sdResult.ContainsKey(resultKey))
            {
                this.BackgroundAddItem(resultKey, vi);
            }
        }

        /// <summary>
        ///     This method will add the provided parameter directly to variable items collection for viewing
        ///     in the UI. This method also populates the unique key list to make sure identical items
        ///     not get added to the search result list multiple times.
        /// </summary>
        /// <param name="resultKey">Unique key for a variable</param>
        /// <param name="vi">Variable item to add to search result</param>
        private void BackgroundAddItem(string resultKey, VariableItem vi)
        {
            // Invoke is synchronous, so the worker waits until the UI thread has added the item.
            // The bound ObservableCollection must be changed on its dispatcher thread, which is
            // why the add goes through the dispatcher.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                this.VariableItems.Add(vi);
            });

            // Written only from the worker thread during a run, after the UI add has completed.
            this._sdResult.Add(resultKey, vi);
        }

        /// <summary>
        /// The same per-variable steps as ConstructVariableItem(object), applied to each dictionary
        /// entry, with continue in place of return. Items from the index are then added through the
        /// duplicate check only, without the navigator lookup or the scope filter.
        /// </summary>
        private void ConstructVariableItems(SortedDictionary<string, object> variables, VariableItems itemsFromIndex)
        {
            foreach (KeyValuePair<string, object> kvp in variables)
            {
                string formName = "";
                string relativeLocation = "";
                int tabPosition = 0;
                VariableItem vi = new VariableItem();
                if (kvp.Value is IATVScalar)
                {
                    IATVScalar iavsScalar = kvp.Value as IATVScalar;
                    vi.Variable = iavsScalar;
                    vi.VariableName = iavsScalar.Name;
                    vi.VariableValue = iavsScalar.szValue;
                }
                else if (kvp.Value is IATVArray)
                {
                    IATVArray iavaArray = kvp.Value as IATVArray;
                    vi.Variable = iavaArray;
                    vi.VariableName = iavaArray.Name;
                }

                vi.VariableCaption = this._atvService.GetCaption(this.App.Name, vi.VariableName, this.App.Language, false);
                if (string.IsNullOrEmpty(vi.VariableCaption))
                {
                    vi.VariableCaption = vi.VariableName;
                }

                if (!this._NavigatorMgr.GetFormInfoByVariable(this.App.Name, vi.VariableName, out formName, out relativeLocation, out tabPosition))
                {
                    continue;
                }

                if (this.SearchInOptions == SearchInOption.Input)
                {
                    if (relativeLocation.Contains("." + SearchInOption.Results + "."))
                    {
                        continue;
                    }
                }
                else if (this.SearchInOptions == SearchInOption.Results)
                {
                    if (!relativeLocation.Contains("." + SearchInOption.Results + "."))
                    {
                        continue;
                    }
                }

                vi.FormName = formName;
                vi.VariableLocation = relativeLocation;
                vi.TabPosition = tabPosition;
                this.ConstructVariableItem(vi);
            }

            if (itemsFromIndex != null)
            {
                foreach (VariableItem item in itemsFromIndex)
                {
                    this.ConstructVariableItem(item);
                }
            }
        }
        #endregion Construct VariableItem 

        #region Public Properties 
        /// <summary>
        /// Set by the constructor and replaced by Refresh. Every lookup during a search reads the
        /// current value.
        /// </summary>
        internal IATVApp App
        {
            get;
            private set;
        }

        public IRegionManager RegionManager
        {
            get
            {
                return this._regionManager;
            }
        }
        #endregion Public Properties 

        /// <summary>
        /// Clears the bound collection directly, so it must run on the UI thread. Search calls it
        /// before starting the worker, so no worker is writing at that moment. Maximum is left at
        /// its previous value.
        /// </summary>
        private void ClearResults()
        {
            this.VariableItems.Clear();
            this._sdResult.Clear();
            this.SelectedVariableItem = null;
            this._TotalCount = 0;
            this.CurrentProgressPercentage = 0;
        }

        /// <summary>
        /// The value passed is the running count of visited variables, not a fraction. The bar
        /// relates it to Maximum, which the worker sets to _TotalCount. Each call blocks the worker
        /// until the UI thread has applied it.
        /// </summary>
        private void RefreshProgressBar(int status)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                this.CurrentProgressPercentage = status;
            });
        }

        /// <summary>
        /// Clears first, then starts the worker, then lowers the completion flag. If a run is still
        /// busy, RunWorkerAsync throws after the results have already been cleared. The argument is
        /// used as given, without trimming.
        /// </summary>
        public void Search(string toSearch)
        {
            this.ClearResults();
            this.m_bgBackWorker.RunWorkerAsync(toSearch);
            this.IsSearchCompleted = false;
        }

        /// <summary>
        /// Runs on the worker thread and reads the option properties live, so changing them mid-run
        /// affects the items not yet visited. For Undefined, the total counts all four collections,
        /// yet neither scan block below runs for it.
        /// </summary>
        public void Search(object sender, DoWorkEventArgs e)
        {
            string toSearch = e.Argument as string;
            var i = 0;
            // Set search critea
            if (this.SearchInOptions == SearchInOption.All || this.SearchInOptions == SearchInOption.Undefined)
            {
                this._TotalCount = this.App.Scalars.Count + this.App.Arrays.Count + this.App.ResultScalars.Count + this.App.ResultArrays.Count;
            }
            else if (this.SearchInOptions == SearchInOption.Input)
            {
                this._TotalCount = this.App.Scalars.Count + this.App.Arrays.Count;
            }
            else if (this.SearchInOptions == SearchInOption.Results)
            {
                this._TotalCount = this.App.ResultScalars.Count + this.App.ResultArrays.Count;
            }

            VariableItems itemsFromIndex = null;
            // Only apps named by CS_Tasc consult the search index. Its items are added and counted
            // before any variable is scanned.
            if (this.App.Name == CS_Tasc)
            {
                itemsFromIndex = this.AddItemsFromSearchIndex(toSearch);
                this._TotalCount += itemsFromIndex.Count;
                if (itemsFromIndex != null)
                {
                    foreach (VariableItem item in itemsFromIndex)
                    {
                        this.ConstructVariableItem(item);
                        this.RefreshProgressBar(++i);
                    }
                }
            }

            // Add number of varaibles to denominator
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // Set only after the index items have been added, so progress for those items is
                // reported against the previous Maximum: 100 on the first search, otherwise the
                // last run's total.
                this.Minimum = 0;
                this.Maximum = this._TotalCount;
            });

            if (this.SearchInOptions == SearchInOption.Input || this.SearchInOptions == SearchInOption.All)
            {
                //Search scalars
                foreach (IATVScalar iavsScalar in this.App.Scalars)
                {
                    // The counter advances before the null check, so skipped entries still move
                    // the bar toward _TotalCount.
                    this.RefreshProgressBar(++i);
                    if (null == iavsScalar)
                    {
                        continue;
                    }

                    if (this.IsMatch(toSearch, iavsScalar, false))
                    {
                        this.ConstructVariableItem(iavsScalar);
                    }
                }

                //Search arrays
                foreach (IATVArray iavaArray in this.App.Arrays)
                {
                    this.RefreshProgressBar(++i);
                    if (null == iavaArray)
                    {
                        continue;
                    }

                    if (this.IsMatch(toSearch, iavaArray, false))
                    {
                        this.ConstructVariableItem(iavaArray);
                    }
                }
            }

            if (this.SearchInOptions == SearchInOption.Results || this.SearchInOptions == SearchInOption.All)
            {
                //Search scalars
                foreach (IATVScalar iavsScalar in this.App.ResultScalars)
                {
                    this.RefreshProgressBar(++i);
                    if (null == iavsScalar)
                    {
                        continue;
                    }

                    // Result scalars are matched like input scalars. Only result arrays pass true
                    // to get result-style value formatting.
                    if (this.IsMatch(toSearch, iavsScalar, false))
                    {
                        this.ConstructVariableItem(iavsScalar);
                    }
                }

                //Search arrays
                foreach (IATVArray iavaArray in this.App.ResultArrays)
                {
                    this.RefreshProgressBar(++i);
                    if (null == iavaArray)
                    {
                        continue;
                    }

                    if (this.IsMatch(toSearch, iavaArray, true))
                    {
                        this.ConstructVariableItem(iavaArray);
                    }
                }
            }
        }

        /// <summary>
        /// Raised after the worker finishes, on the thread that started it. Because e.Error and
        /// e.Cancelled are not inspected, an exception in the worker still ends with a full bar and
        /// the completed flag set.
        /// </summary>
        public void Search_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            this.RefreshProgressBar(this._TotalCount);
            this.IsSearchCompleted = true;
        }

        /// <summary>
        /// Asks the navigator for rows matching the raw search text and builds one item per row of
        /// the first table, from the Form, Parent, Caption, TabPosition and Variable columns.
        /// Variable here holds the name as a string, not a scalar or array, and VariableName and
        /// VariableValue stay empty. A TabPosition that is not an integer makes Convert.ToInt32
        /// throw FormatException.
        /// </summary>
        private VariableItems AddItemsFromSearchIndex(string toSearch)
        {
            VariableItems itemsFromIndex = new VariableItems();
            DataSet resultantDS;
            this._NavigatorMgr.GetFormInfoBySearchCriteria(this.App.Name, toSearch, out resultantDS);
            VariableItem _searchItem = new VariableItem();
            foreach (DataRow dr in resultantDS.Tables[0].Rows)
            {
                _searchItem = new VariableItem();
                _searchItem.FormName = dr["Form"].ToString();
                _searchItem.VariableLocation = dr["Parent"].ToString();
                _searchItem.VariableCaption = dr["Caption"].ToString();
                _searchItem.TabPosition = Convert.ToInt32(dr["TabPosition"].ToString());
                _searchItem.Variable = dr["Variable"].ToString();
                itemsFromIndex.Add(_searchItem);
            }

            return itemsFromIndex;
        }
        #endregion Public Methods 

        #region Private Methods 

        /// <summary>
        /// Only these four captions are localized. The Find and Go to captions, the column headers
        /// and the empty-text message keep their English defaults. The fields are written directly,
        /// so no change notification is raised.
        /// </summary>
        private void SetCaptions()
        {
            if (null == this.App)
            {
                return;
            }

            this._SearchWindowTitle = this._atvService.GetLabel(this.CS_UTILITIES, this.CS_SearchVariable, this.App.Language);
            this._TypeFewLetters = this._atvService.GetLabel(this.CS_UTILITIES, this.CS_TypeFewLetters, this.App.Language);
            this._CloseCaption = this._atvService.GetLabel(this.CS_UTILITIES, this.CS_CloseCaption, this.App.Language);
            this._ClickVariableListedBelow = this._atvService.GetLabel(this.CS_UTILITIES, this.CS_ClickVariableListedBelow, this.App.Language);
        }

        /// <summary>
        /// Stores the selected key plus one: key 0 gives option 1 with the string flag checked, and
        /// key 1 gives option 2 with the letter flag checked. Any key other than 1 selects the
        /// string flag.
        /// </summary>
        private void _SearchOption_SelectionItemChanged(object sender, EDROptionBoxViewModel.SelectionChangedEventArgs e)
        {
            this._CurrentSearchOption = e.SelectionItemKey + 1;
            if (e.SelectionItemKey == 1)
            {
                this._LetterIsChecked = true;
                this._StringIsChecked = false;
            }
            else
            {
                this._LetterIsChecked = false;
                this._StringIsChecked = true;
            }
        }
        #endregion Private Methods 

        #region Private Properties 
        #region Captions 
        private string _SearchWindowTitle = "Search Variable";
        public string SearchWindowTitle
        {
            get
            {
                return this._SearchWindowTitle;
            }

            set
            {
                this._SearchWindowTitle = value;
                this.Notify("SearchWindowTitle");
            }
        }

        /// <summary>
        /// Shown by Refresh when the search text is blank. Its setter raises no notification,
        /// unlike the other captions.
        /// </summary>
        private string _NullOrEmptyStringMsg = "Please enter a string to search!";
        public string NullOrEmptyStringMsg
        {
            get
            {
                return this._NullOrEmptyStringMsg;
            }

            set
            {
                this._NullOrEmptyStringMsg = value;
            }
        }

        private string _TypeFewLetters;
        public string TypeFewLetters
        {
            get
            {
                return this._TypeFewLetters;
            }

            set
            {
                this._TypeFewLetters = value;
                this.Notify("TypeFewLetters");
            }
        }

        private string _CloseCaption = "Close";
        public string CloseCaption
        {
            get
            {
                return this._CloseCaption;
            }

            set
            {
                this._CloseCaption = value;
                this.Notify("CloseCaption");
            }
        }

        private string _BtnFindCaption = "Find";
        public string BtnFindCaption
        {
            get
            {
                return this._BtnFindCaption;
            }

            set
            {
                this._BtnFindCaption = value;
                this.Notify("BtnFindCaption");
            }
        }

        private string _BtnGotoCaption = "Go to";
        public string BtnGotoCaption
        {
            get
            {
                return this._BtnGotoCaption;
            }

            set
            {
                this._BtnGotoCaption = value;
                this.Notify("BtnGotoCaption");
            }
        }

        private string _ClickVariableListedBelow;
        public string ClickVariableListedBelow
        {
            get
            {
                return this._ClickVariableListedBelow;
            }

            set
            {
                this._ClickVariableListedBelow = value;
                this.Notify("ClickVariableListedBelow");
            }
        }

        private string _VariableNameHeader = "Name";
        public string VariableNameHeader
        {
            get
            {
                return this._VariableNameHeader;
            }

            set
            {
                this._VariableNameHeader = value;
                this.Notify("VariableNameHeader");
            }
        }

        private string _VariableValueHeader = "Value";
        public string VariableValueHeader
        {
            get
            {
                return this._VariableValueHeader;
            }

            set
            {
                this._VariableValueHeader = value;
                this.Notify("VariableValueHeader");
            }
        }

        private string _LocationHeader = "Location";
        public string LocationHeader
        {
            get
            {
                return this._LocationHeader;
            }

            set
            {
                this._LocationHeader = value;
                this.Notify("LocationHeader");
            }
        }
        #endregion Captions 

        /// <summary>
        /// Bound to the search box. Refresh trims it before validating and searching.
        /// </summary>
        private string _SearchText = string.Empty;
        public string SearchText
        {
            get
            {
                return this._SearchText;
            }

            set
            {
                this._SearchText = value;
                this.Notify("SearchText");
            }
        }

        private bool _IsSearchByMatchCase;
        /// <summary>
        /// All three candidate sources default to on. Turning every one off makes IsMatch find no
        /// candidates, so a search returns nothing.
        /// </summary>
        private bool _IsSearchForVariableName = true;
        public bool IsSearchForVariableName
        {
            get
            {
                return _IsSearchForVariableName;
            }

            set
            {
                this._IsSearchForVariableName = value;
                this.Notify("IsSearchForVariableName");
            }
        }

        private bool _IsSearchForLabel = true;
        public bool IsSearchForLabel
        {
            get
            {
                return _IsSearchForLabel;
            }

            set
            {
                this._IsSearchForLabel = value;
                this.Notify("IsSearchForLabel");
            }
        }

        private bool _IsSearchForValue = true;
        public bool IsSearchForValue
        {
            get
            {
                return _IsSearchForValue;
            }

            set
            {
                this._IsSearchForValue = value;
                this.Notify("IsSearchForValue");
            }
        }

        /// <summary>
        /// Defaults to All. ConstructVariableItem reads it to filter locations, and the worker
        /// reads it to choose which collections to count and scan.
        /// </summary>
        private SearchInOption _SearchInOptions = SearchInOption.All;
        public SearchInOption SearchInOptions
        {
            get
            {
                return this._SearchInOptions;
            }

            set
            {
                this._SearchInOptions = value;
                this.Notify("SearchInOptions");
            }
        }

        public bool IsSearchByMatchCase
        {
            get
            {
                return this._IsSearchByMatchCase;
            }

            set
            {
                this._IsSearchByMatchCase = value;
                this.Notify("IsSearchByMatchCase");
            }
        }
        /// <summary>
        /// When set, a candidate must equal the whole search text, so substrings no longer match.
        /// </summary>
        private bool _IsSearchByMatchWholeWord;
        public bool IsSearchByMatchWholeWord
        {
            get
            {
                return this._IsSearchByMatchWholeWord;
            }

            set
            {
                this._IsSearchByMatchWholeWord = value;
                this.Notify("IsSearchByMatchWholeWord");
            }
        }

        /// <summary>
        /// Created once in the constructor. During a search, items are added only through
        /// BackgroundAddItem on the dispatcher.
        /// </summary>
        public VariableItems VariableItems
        {
            get;
            set;
        }

        /// <summary>
        /// ClearResults resets it to null so no stale selection survives a new search.
        /// </summary>
        private VariableItem _SelectedVariableItem;
        public VariableItem SelectedVariableItem
        {
            get
            {
                return this._SelectedVariableItem;
            }

            set
            {
                this._SelectedVariableItem = value;
                this.Notify("SelectedVariableItem");
            }
        }

        private double _Minimum;
        public double Minimum
        {
            get
            {
                return this._Minimum;
            }

            set
            {
                this._Minimum = value;
                this.Notify("Minimum");
            }
        }

        /// <summary>
        /// Starts at 100 and is replaced by _TotalCount once a run has counted its variables.
        /// </summary>
        private double _Maximum = 100;
        public double Maximum
        {
            get
            {
                return this._Maximum;
            }

            set
            {
                this._Maximum = value;
                this.Notify("Maximum");
            }
        }

        /// <summary>
        /// Despite the percentage name, it holds the count of visited variables, reset to 0 by
        /// ClearResults and set to the full total on completion.
        /// </summary>
        private double _CurrentProgressPercentage;
        public double CurrentProgressPercentage
        {
            get
            {
                return this._CurrentProgressPercentage;
            }

            set
            {
                this._CurrentProgressPercentage = value;
                this.Notify("CurrentProgressPercentage");
            }
        }

        /// <summary>
        /// True when idle. Search lowers it after starting the worker, and Search_Completed raises
        /// it again.
        /// </summary>
        private bool _IsSearchCompleted = true;
        public bool IsSearchCompleted
        {
            get
            {
                return this._IsSearchCompleted;
            }

            set
            {
                this._IsSearchCompleted = value;
                this.Notify("IsSearchCompleted");
            }
        }
        #endregion Private Properties 
    }
    #region Variable item 

    /// <summary>
    /// One search hit. Variable holds an IATVScalar, an IATVArray or, for search-index rows, the
    /// variable name as a string. Only the name, caption, value and location raise change
    /// notifications. FormName, TabPosition and Variable are plain auto-properties.
    /// </summary>
    public class VariableItem : BelneLia.EDR.Infrastructure.BasicDataTypes.NotifiableBase
    {
        public VariableItem()
        {
            this.TabPosition = 0;
            this.Variable = null;
        }

        public object Variable { get; set; }

        public string FormName { get; set; }

        private string _VariableName = string.Empty;
        public string VariableName
        {
            get
            {
                return this._VariableName;
            }
            set
            {
                this._VariableName = value;
                this.Notify("VariableName");
            }
        }

        private string _VariableCaption = string.Empty;
        public string VariableCaption
        {
            get
            {
                return this._VariableCaption;
            }
            set
            {
                this._VariableCaption = value;
                this.Notify("VariableCaption");
            }
        }

        private string _VariableValue = string.Empty;
        public string VariableValue
        {
            get
            {
                return this._VariableValue;
            }
            set
            {
                this._VariableValue = value;
                this.Notify("VariableValue");
            }
        }

        public int TabPosition { get; set; }

        private string _Location = string.Empty;
        public string VariableLocation
        {
            get
            {
                return this._Location;
            }
            set
            {
                this._Location = value;
                this.Notify("VariableLocation");
            }
        }
    }

    /// <summary>
    /// An ObservableCollection so the bound list updates as items arrive. Its change events are why
    /// additions are marshalled to the UI dispatcher.
    /// </summary>
    public class VariableItems : System.Collections.ObjectModel.ObservableCollection<VariableItem>
    {
        public VariableItems()
            : base()
        {
        }
    }
    #endregion Variable item 
}
