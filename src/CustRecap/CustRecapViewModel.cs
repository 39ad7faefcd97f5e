/*
 * A view model for a dialog in which the user picks the recap variables to show, moving their
 * descriptions between an available list (SourceCollection) and a selected list
 * (DestinationCollection), reordering them, and saving or deleting named lists stored as recap
 * profile objects of the app. The constructor fills the selected list from the passed variable
 * array and then calls SyncLists(true), which builds the available list from the app's recap
 * arrays and fills mcolRecap, the map from each shown description back to its variable name.
 * Choosing a profile reloads the selected list, except while isSaving is set. OK writes the
 * selected descriptions back into the variable array through mcolRecap and stores the profile name
 * as the array's alias. Commands are lazily created RelayCommands, and the public field
 * SourceListGotFocus picks which list Up, Down and UpDownStatueAfterGotFocus act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelneLia.EDR.Components.UtilityForms.Base;
using ATVINTERFACESLib;
using ATVInterfacesVB;
using System.Windows.Input;

namespace BelneLia.EDR.Components.UtilityForms.CustRecap
{
    public class CustRecapViewModel : NotifiableBase
    {
        #region Param names
        /// <summary>
        /// Keys passed to the host service and object model: label section and key names, the
        /// profile object's type and property names, and the name of the file that profiles are
        /// saved to.
        /// </summary>
        internal readonly String C_Other = "Other";
        internal readonly String C_RecapCustomization = "RecapCustomization";
        internal readonly String C_RecapCaseAttr = "RecapCaseAttr";
        internal readonly String C_Program = "Program";
        internal readonly String C_ATVRecap = "ATVRecapProfile.ATVRecap";
        internal readonly String C_RecapName = "RecapName";
        internal readonly String C_RecapVariables = "RecapVariables";
        internal readonly String C_NORVEMEX_User_Recap_xml = "NORVEMEX_User_Recap.xml";
        #endregion
        #region Fields
        /// <summary>
        /// mService is taken from this app. Both are used to get descriptions, labels, recap arrays
        /// and profile objects.
        /// </summary>
        private readonly ATVInterfacesVB.IATVApp mApp;
        private readonly ATVInterfacesVB.IATVService mService;
        /// <summary>
        /// The variable array being customized. Its values and alias are read on construction and
        /// are overwritten by OkExcecute.
        /// </summary>
        private readonly ATVInterfacesVB.IATVArray mVars;
        /// <summary>
        /// This is 0 from construction and is set to 1 only when OK runs.
        /// </summary>
        private int mExitCode;
        /// <summary>
        /// Maps each description shown in the lists to the variable it stands for. When a
        /// description is split on ';', the key is one part and the value is the array's VName plus
        /// the part's 1-based index, so part 2 of array X maps to "X(2)". Only SyncLists(true)
        /// fills it, and the first value stored for a key is kept.
        /// </summary>
        private readonly Dictionary<string, string> mcolRecap;
        private bool mIsDirty;
        /// <summary>
        /// Set from outside to say which list had focus last. Up, Down and
        /// UpDownStatueAfterGotFocus act on the source list when this is true and on the
        /// destination list otherwise.
        /// </summary>
        public bool SourceListGotFocus = false;
        #endregion

        #region Constractor
        public CustRecapViewModel(ATVInterfacesVB.IATVApp pApp, ATVInterfacesVB.IATVArray pVars)
        {
            // With no app, the constructor returns before the service or any collection is
            // assigned, so the view model is only usable when pApp is given.
            if (pApp == null)
                return;
            this.mApp = pApp;
            // SetCaption below calls into this service, so the service must be assigned first.
            this.mService = pApp.ATVService as ATVInterfacesVB.IATVService;
            this.mVars = pVars;
            mExitCode = 0;

            SetCaption();

            this.mcolRecap = new Dictionary<string, string>();
            mIsDirty = false;
            this.SourceCollection = new ObservableCollection<string>();
            this.DestinationCollection = new ObservableCollection<string>();
            this.AvailableProfilesCollection = new ObservableCollection<string>();
            this.DefaultCollection = new ObservableCollection<string>();
            // The array's values are 1-based, so the loop reads indices 1 through
            // GetNonEmptySize().
            int size = this.mVars.GetNonEmptySize();
            bool isNoAlias = false;
            // An empty alias or the "Program" alias means the incoming variables are the default
            // list. Their descriptions are then also kept in DefaultCollection, which
            // SelectDefaultProfile restores.
            if (string.IsNullOrEmpty(this.mVars.Alias_Renamed) || this.mVars.Alias_Renamed == C_Program) isNoAlias = true;
            for(int i = 1; i <= size; i++)
            {
                if(!string.IsNullOrEmpty(this.mVars.get_szValues((short)i)))
                {
                    // Each non-empty value is turned into its description. Empty descriptions and
                    // duplicates are skipped, so the selected list holds unique names.
                    string name = this.mService.GetRecapDescription(pApp.Name, mVars.get_szValues((short)i), (short)pApp.Language);
                    if(this.DestinationCollection.IndexOf(name) == -1 && !string.IsNullOrEmpty(name))
                    {
                        this.DestinationCollection.Add(name);
                        if(isNoAlias)
                        {
                            this.DefaultCollection.Add(name);
                        }
                    }
                }
            }
            // This runs after the selected list is filled, so entries already selected are left
            // out of the available list. It is also the only call that fills mcolRecap.
            this.SyncLists(true);
            this.GetSavedRecapProfiles();
            // isSaving keeps the AvailableProfileselection setter from loading the profile, which
            // would replace the selected list just built from mVars. TextRecapProfile is set by
            // hand instead.
            isSaving = true;
            this.AvailableProfileselection = mVars.Alias_Renamed;
            if (string.IsNullOrEmpty(this.AvailableProfileselection))
                this.AvailableProfileselection = C_Program;
            this.TextRecapProfile = AvailableProfileselection;
            isSaving = false;
            // Both move buttons start disabled. This also undoes any flags that SyncLists may have
            // set through SourceSelection.
            m_CommandUpEnabled = false;
            m_CommandDownEnabled = false;
        }
        #endregion

        #region Properties
        private String m_Caption = String.Empty;
        /// <summary>
        /// Caption is the only property here that notifies only on a real change. The other caption
        /// setters notify on every set.
        /// </summary>
        public String Caption
        {
            get
            {
                return m_Caption;
            }
            set
            {
                if (m_Caption != value)
                {
                    m_Caption = value;
                    Notify("Caption");
                }
            }
        }

        private String m_AvailableProfilesCaption = String.Empty;
        private String m_AvailableCaption = String.Empty;
        private String m_SelectedCaption = String.Empty;
        private String m_ProfileNameCaption = String.Empty;
        private String m_SaveProfileCaption = String.Empty;
        private String m_DeleteProfileCaption = String.Empty;
        private String m_OKCaption = String.Empty;
        private String m_CancelCaption = String.Empty;
        private String m_TextRecapProfile = String.Empty;
        private String m_AvailableProfileselection = String.Empty;
        private String m_SourceSelection = String.Empty;
        private String m_DestinationSelection = String.Empty;

        public String AvailableProfilesCaption
        {
            get
            {
                return m_AvailableProfilesCaption;
            }
            set
            {
                m_AvailableProfilesCaption = value;
                Notify("AvailableProfilesCaption");
            }
        }
        public String AvailableCaption
        {
            get
            {
                return m_AvailableCaption;
            }
            set
            {
                m_AvailableCaption = value;
                Notify("AvailableCaption");
            }
        }
        public String SelectedCaption
        {
            get
            {
                return m_SelectedCaption;
            }
            set
            {
                m_SelectedCaption = value;
                Notify("SelectedCaption");
            }
        }
        public String ProfileNameCaption
        {
            get
            {
                return m_ProfileNameCaption;
            }
            set
            {
                m_ProfileNameCaption = value;
                Notify("ProfileNameCaption");
            }
        }
        public String SaveProfileCaption
        {
            get
            {
                return m_SaveProfileCaption;
            }
            set
            {
                m_SaveProfileCaption = value;
                Notify("SaveProfileCaption");
            }
        }
        public String DeleteProfileCaption
        {
            get
            {
                return m_DeleteProfileCaption;
            }
            set
            {
                m_DeleteProfileCaption = value;
                Notify("DeleteProfileCaption");
            }
        }
        public String OKCaption
        {
            get
            {
                return m_OKCaption;
            }
            set
            {
                m_OKCaption = value;
                Notify("OKCaption");
            }
        }
        public String CancelCaption
        {
            get
            {
                return m_CancelCaption;
            }
            set
            {
                m_CancelCaption = value;
                Notify("CancelCaption");
            }
        }
        public String TextRecapProfile
        {
            get
            {
                return m_TextRecapProfile;
            }
            set
            {
                m_TextRecapProfile = value;
                Notify("TextRecapProfile");
            }
        }
        public ObservableCollection<string> AvailableProfilesCollection { get; set; }
        /// <summary>
        /// When isSaving is false, setting this loads the named profile into the selected list and
        /// copies the name into the text box. With isSaving true, it only stores the value and
        /// notifies.
        /// </summary>
        public String AvailableProfileselection
        {
            get
            {
                return m_AvailableProfileselection;
            }
            set
            {
                m_AvailableProfileselection = value;
                if (!isSaving)
                {
                    SelectRecapProfile(m_AvailableProfileselection);
                    TextRecapProfile = m_AvailableProfileselection;
                }
                Notify("AvailableProfileselection");
            }
        }
        public ObservableCollection<string> SourceCollection { get; set; }
        /// <summary>
        /// Recomputes the move flags from the new item's position: the first item disables Up and
        /// the last disables Down. For example, selecting A in [A,B,C] gives Up off and Down on. A
        /// null value or an empty list leaves the flags as they were.
        /// </summary>
        public String SourceSelection
        {
            get
            {
                return m_SourceSelection;
            }
            set
            {
                m_SourceSelection = value;
                if (value != null && SourceCollection.Count > 0)
                {
                    if (m_SourceSelection == SourceCollection[0])
                        m_CommandUpEnabled = false;
                    else
                        m_CommandUpEnabled = true;
                    if (m_SourceSelection == SourceCollection[SourceCollection.Count - 1])
                        m_CommandDownEnabled = false;
                    else
                        m_CommandDownEnabled = true;
                }
                Notify("SourceSelection");
            }
        }
        public ObservableCollection<string> DestinationCollection { get; set; }
        /// <summary>
        /// Uses the same two flags as SourceSelection, so whichever selection was set last decides
        /// the Up and Down state.
        /// </summary>
        public String DestinationSelection
        {
            get
            {
                return m_DestinationSelection;
            }
            set
            {
                m_DestinationSelection = value;
                if (value != null && DestinationCollection.Count > 0)
                {
                    if (m_DestinationSelection == DestinationCollection[0])
                        m_CommandUpEnabled = false;
                    else
                        m_CommandUpEnabled = true;
                    if (m_DestinationSelection == DestinationCollection[DestinationCollection.Count - 1])
                        m_CommandDownEnabled = false;
                    else
                        m_CommandDownEnabled = true;
                }
                Notify("DestinationSelection");
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Only the title and the OK and Cancel labels come from the service's localized labels (OK
        /// and Cancel with a null section). The other captions are fixed English text.
        /// </summary>
        private void SetCaption()
        {
            this.Caption = mService.GetLabel(C_Other, C_RecapCustomization, mService.Language);
            this.OKCaption = mService.GetLabel(null, "OK", mService.Language);
            this.CancelCaption = mService.GetLabel(null, "Cancel", mService.Language);
            this.AvailableProfilesCaption = "Available recap lists:";
            this.AvailableCaption = "Available variables:";
            this.SelectedCaption = "Selected variables:";
            this.ProfileNameCaption = "Recap list name:";
            this.SaveProfileCaption = "Save List";
            this.DeleteProfileCaption = "Delete List";
        }

        /// <summary>
        /// Returns true when the description, or the description followed by ", HS" or ", CS", is
        /// already in the selected list. So "X" is not offered as available while "X, HS" is
        /// selected.
        /// </summary>
        private bool Selected(String szItem)
        {
            if(this.DestinationCollection != null)
            {
                if(this.DestinationCollection.IndexOf(szItem) > -1 ||
                    this.DestinationCollection.IndexOf(szItem + ", HS") > -1 ||
                    this.DestinationCollection.IndexOf(szItem + ", CS") > -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the available list from every recap array of the app except the case attribute
        /// array, leaving out whatever Selected reports. With UpdateColRecap it also adds any
        /// missing mappings to mcolRecap. It ends with the available list sorted and with
        /// SourceSelection set to the current destination selection.
        /// </summary>
        private void SyncLists(Boolean UpdateColRecap)
        {
            //Lets clear the collection first.
            if (this.SourceCollection != null)
                this.SourceCollection.Clear();

            IEnumerator enu = this.mApp.RecapArrays.GetEnumerator();
            String szRemainder;
            String szStat;
            String[] szStats;
            int lIdx;
            while(enu.MoveNext())
            {
                ATVInterfacesVB.IATVArray recaparr = enu.Current as ATVInterfacesVB.IATVArray;
                if(recaparr.Name == C_RecapCaseAttr)    // case attribute should not be shown
                {
                    continue;
                }

                // A description without ';' becomes one entry mapped to the array's VName. A
                // description with ';' is split, so "A;B" gives A mapped to VName(1) and B mapped
                // to VName(2).
                szRemainder = mService.GetRecapDescription(mApp.Name, recaparr.VName, (short)mApp.Language);
                if(szRemainder.IndexOf(";") < 0)
                {
                    if (UpdateColRecap && !mcolRecap.ContainsKey(szRemainder))  // check the key exist
                        this.mcolRecap.Add(szRemainder, recaparr.VName);
                    if (!Selected(szRemainder) && !this.SourceCollection.Contains(szRemainder))
                        this.SourceCollection.Add(szRemainder);
                    continue;
                }

                szStats = szRemainder.Split(new char[] { ';' });
                for(lIdx = 0; lIdx < szStats.Count(); lIdx++)
                {
                    szStat = szStats[lIdx];
                    // 11/2/2014 add UpdateColRecap to protect key dulplicate
                    if (UpdateColRecap && !mcolRecap.ContainsKey(szStat))
                    {
                        this.mcolRecap.Add(szStat, recaparr.VName + "(" + (lIdx + 1) + ")");
                    }

                    if (!Selected(szStat) && !this.SourceCollection.Contains(szStat))
                    {
                        this.SourceCollection.Add(szStat);
                    }
                }
            }
            // Sort the Source items
            if (this.SourceCollection == null) return;
            // Sorting goes through a SortedList keyed by the text, which uses the default comparer
            // and drops empty parts left by the split. SortedList.Add throws on a duplicate key,
            // and the Contains checks above are what keep the keys unique.
            IEnumerable<string> sorting = this.SourceCollection.Where(a => !string.IsNullOrEmpty (a )); //doesn't alter the original target;
            SortedList slist = new SortedList();
            foreach (string item in sorting)
            {
                if (string.IsNullOrEmpty(item)) continue;
                slist.Add(item, item);
            }
            this.SourceCollection.Clear();
            foreach (DictionaryEntry item in slist)
            {
                this.SourceCollection.Add((string)item.Key);
            }

            // Reruns the SourceSelection setter so the move flags are recomputed against the
            // available list. An item that isn't in that list matches neither end, so both flags
            // turn on.
            this.SourceSelection = this.DestinationSelection;
        }

        /// <summary>
        /// Puts "Program" first, then the VName of every app object whose VType is the recap
        /// profile type, in the order the dictionary enumerates them.
        /// </summary>
        private void GetSavedRecapProfiles()
        {
            if(this.AvailableProfilesCollection != null)
            {
                this.AvailableProfilesCollection.Clear();
            }
            this.AvailableProfilesCollection.Add(C_Program);

            foreach (KeyValuePair<String, IATVObjectVB> obj in this.mApp.Objects.ObjectDictionary)
            {
                if (obj.Value.VType == C_ATVRecap)
                {
                    this.AvailableProfilesCollection.Add(obj.Value.VName);
                }
            }
        }

        /// <summary>
        /// Holds the descriptions that make up the "Program" list. The constructor fills it from
        /// mVars when there is no alias; otherwise SelectDefaultProfile builds it the first time it
        /// finds it empty.
        /// </summary>
        private ObservableCollection<string> DefaultCollection { get; set; }    //no parameter has default tag

        /// <summary>
        /// Replaces the selected list with the default list, then rebuilds the available list
        /// around it.
        /// </summary>
        private void SelectDefaultProfile()
        {
            if(this.DestinationCollection != null)
            {
                this.DestinationCollection.Clear();
            }
            if(this.DefaultCollection.Count > 0)
            {
                foreach(string itm in this.DefaultCollection)
                {
                    this.DestinationCollection.Add(itm);
                }
            }
            else
            {
                // Arrays are taken by level: every array whose Param(2) is 1, then every array at
                // 2, and so on, stopping at the first level with no match. For levels {1,1,3},
                // only the two level-1 arrays are taken, because no array has level 2.
                int defVal = 1; // initial value should be set to 1
                IEnumerator enu;
                Boolean Found;
                do
                {
                    Found = false;
                    enu = this.mApp.RecapArrays.GetEnumerator();
                    while (enu.MoveNext())
                    {
                        ATVInterfacesVB.IATVArray recaparr = enu.Current as ATVInterfacesVB.IATVArray;
                        // 规定第三个parameter为default级别，1最先, 2次先，3最后
                        if (recaparr.get_Param(2) == defVal)     // 2 is the default level
                        {
                            // A description with ';' gives one entry per part, as in SyncLists.
                            string szDesc = this.mService.GetRecapDescription(this.mApp.Name, recaparr.Name, (short)this.mApp.Language);
                            foreach (string szItem in (szDesc ?? "").Split(new char[] { ';' }))
                            {
                                if (this.DestinationCollection.IndexOf(szItem) == -1 && !string.IsNullOrEmpty(szItem))
                                {
                                    this.DestinationCollection.Add(szItem);
                                    // Storing the result in DefaultCollection means later calls
                                    // take the branch above and reuse this list instead of
                                    // scanning again.
                                    this.DefaultCollection.Add(szItem);
                                }
                            }
                            Found = true;
                        }
                    }
                    if(Found)
                    {
                        defVal += 1;
                    }
                }
                while(Found);
            }
            // SyncLists(false) rebuilds the available list around the new selection without
            // changing mcolRecap.
            this.SyncLists(false);
        }

        /// <summary>
        /// A null or empty name does nothing, and "Program" restores the default list. Any other
        /// name must be an app object of the recap profile type; otherwise both lists stay as they
        /// are.
        /// </summary>
        private void SelectRecapProfile(string sName)
        {
            if(!string.IsNullOrEmpty(sName))
            {
                if(sName == C_Program)
                {
                    this.SelectDefaultProfile();
                    return;
                }
                if(this.mApp.Objects[sName] != null && this.mApp.Objects[sName].VType == C_ATVRecap)
                {
                    if (this.DestinationCollection.Count > 0) this.DestinationCollection.Clear();
                    // RecapVariables holds the comma-separated variable names written by
                    // SaveProfileExcecute. Each name is looked up through the service to get its
                    // description back, and empty or repeated descriptions are skipped.
                    string[] vars = ((string)((ATVINTERFACESLib.IATVObject)this.mApp.Objects[sName].Value).GetProperty(C_RecapVariables)).Split(new char[] { ',' });
                    for (int i = 0; i < vars.Length; i++)
                    {
                        string szItem = this.mService.GetRecapDescription(this.mApp.Name, vars[i], (short)this.mApp.Language);
                        if(this.DestinationCollection.IndexOf(szItem) == -1 && !string.IsNullOrEmpty(szItem))
                        {
                            this.DestinationCollection.Add(szItem);
                        }
                    }
                    this.SyncLists(false);
                }
            }
        }

        /// <summary>
        /// Removes the named profile from the app's objects and writes the recap file under the
        /// user customized files path. A name that isn't an existing recap profile is ignored.
        /// </summary>
        private void DeleteRecapProfile(string sName)
        {
            if (!string.IsNullOrEmpty(sName) && this.mApp.Objects[sName] != null && this.mApp.Objects[sName].VType == C_ATVRecap)
            {
                this.mApp.Objects.Remove(sName);
                string filepath = mService.UserCustomizedFilesPath + C_NORVEMEX_User_Recap_xml;
                mService.SaveRecap(ref filepath);
            }
        }
        #endregion
        /// <summary>
        /// Recomputes the Up and Down flags for the list chosen by SourceListGotFocus, from the
        /// index of its selected item. Down is on unless the item is last, Up is on unless it is
        /// first, and both are off when the list has one item or fewer. With 3 items, index 1 gives
        /// both on; an item not in the list (index -1) also gives both on. A null list or selection
        /// leaves the flags unchanged.
        /// </summary>
        public void UpDownStatueAfterGotFocus()
        {
            if (SourceListGotFocus)      //Get focus from source list
            {
                if (SourceCollection != null && SourceSelection != null)
                {
                    int curIndex = SourceCollection.IndexOf(SourceSelection);
                    //update down status
                    if (SourceCollection.Count > 1 && curIndex <= SourceCollection.Count - 2 && m_CommandDownEnabled == false)
                        m_CommandDownEnabled = true;
                    if (SourceCollection.Count > 1 && curIndex == SourceCollection.Count - 1 && m_CommandDownEnabled == true)
                        m_CommandDownEnabled = false;
                    //update up status
                    if (SourceCollection.Count > 1 && curIndex != 0 && m_CommandUpEnabled == false)
                        m_CommandUpEnabled = true;
                    if (SourceCollection.Count > 1 && curIndex == 0 && m_CommandUpEnabled == true)
                        m_CommandUpEnabled = false;
                    if (SourceCollection.Count <= 1)
                    {
                        if (m_CommandUpEnabled == true)
                            m_CommandUpEnabled = false;
                        if (m_CommandDownEnabled == true)
                            m_CommandDownEnabled = false;
                    }
                }
            }
            else                        //destinationlist
            {
                if (DestinationCollection != null && DestinationSelection != null)
                {
                    int curIndex = DestinationCollection.IndexOf(DestinationSelection);
                    //update down status
                    if (DestinationCollection.Count > 1 && curIndex <= DestinationCollection.Count - 2 && m_CommandDownEnabled == false)
                        m_CommandDownEnabled = true;
                    if (DestinationCollection.Count > 1 && curIndex == DestinationCollection.Count - 1 && m_CommandDownEnabled == true)
                        m_CommandDownEnabled = false;
                    //update up status
                    if (DestinationCollection.Count > 1 && curIndex != 0 && m_CommandUpEnabled == false)
                        m_CommandUpEnabled = true;
                    if (DestinationCollection.Count > 1 && curIndex == 0 && m_CommandUpEnabled == true)
                        m_CommandUpEnabled = false;
                    if (DestinationCollection.Count <= 1)
                    {
                        if (m_CommandUpEnabled == true)
                            m_CommandUpEnabled = false;
                        if (m_CommandDownEnabled == true)
                            m_CommandDownEnabled = false;
                    }
                }
            }
        }

        #region Commands
        /// <summary>
        /// Each command is created on its first get and reused after that. It pairs an execute
        /// method with the can-execute check the UI polls.
        /// </summary>
        private RelayCommand addCommand;
        /// <summary>
        /// Gets addcommand.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    addCommand = new RelayCommand(param => this.AddExcecute(), param => this.CanAdd());
                }
                return addCommand;
            }
        }
        /// <summary>
        /// Adding needs a non-empty available list and a selected item.
        /// </summary>
        private bool CanAdd()
        {
            if (SourceCollection.Count == 0 || string.IsNullOrEmpty(SourceSelection))
                return false;
            return true;
        }
        /// <summary>
        /// Appends the chosen item to the selected list and selects it there. In the available
        /// list, the item that moved into its old place is selected, or nothing if it was last:
        /// removing B from [A,B,C] selects C, while removing C selects nothing.
        /// </summary>
        private void AddExcecute()
        {
            if (SourceSelection == null) return;
            DestinationCollection.Add(SourceSelection);
            this.DestinationSelection = SourceSelection;
            int idx = SourceCollection.IndexOf(SourceSelection);
            SourceCollection.Remove(SourceSelection);
            if (idx >= 0 && idx < SourceCollection.Count)
            {
                SourceSelection = SourceCollection[idx];
            }
            else
            {
                SourceSelection = null;
            }
            mIsDirty = true;
        }

        /// <summary>
        /// Gets addallcommand.
        /// </summary>
        private RelayCommand addAllCommand;
        public ICommand AddAllCommand
        {
            get
            {
                if (addAllCommand == null)
                {
                    addAllCommand = new RelayCommand(param => this.AddAllExcecute(), param => this.CanAllAdd());
                }
                return addAllCommand;
            }
        }
        private bool CanAllAdd()
        {
            if(SourceCollection.Count == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Appends every available item in its current order and selects the last one. CanAllAdd
        /// keeps the available list non-empty, so the selected list has a last item here.
        /// </summary>
        private void AddAllExcecute()
        {
            for (int i = 0; i < SourceCollection.Count; i++)
            {
                DestinationCollection.Add(SourceCollection[i]);
            }
            SourceCollection.Clear();
            SourceSelection = null;
            DestinationSelection = DestinationCollection[DestinationCollection.Count -1];
            mIsDirty = true;
        }

        /// <summary>
        /// Gets removecommand.
        /// </summary>
        private RelayCommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    removeCommand = new RelayCommand(param => this.RemoveExcecute(), param => this.CanRemove());
                }
                return removeCommand;
            }
        }
        /// <summary>
        /// Removing needs at least two selected items, so this command never empties the selected
        /// list.
        /// </summary>
        private bool CanRemove()
        {
            if (DestinationCollection.Count < 2 || string.IsNullOrEmpty(DestinationSelection))
                return false;
            return true;
        }
        /// <summary>
        /// Returns the item to the available list, re-sorts that list and selects the item in it.
        /// In the selected list, the item that moved into its old place is then selected, or
        /// nothing if it was last.
        /// </summary>
        private void RemoveExcecute()
        {
            if (DestinationSelection == null) return;
            this.SourceCollection.Add(DestinationSelection);
            // Sort the Source items
            IEnumerable<string> sorting = this.SourceCollection.Where(a => !string.IsNullOrEmpty(a)); //doesn't alter the original target;
            SortedList sortlist = new SortedList();
            foreach (string item in sorting)
            {
                if (string.IsNullOrEmpty(item)) continue;
                sortlist.Add(item, item);
            }
            this.SourceCollection.Clear();
            foreach (DictionaryEntry item in sortlist)
            {
                this.SourceCollection.Add((string)item.Key);
            }

            this.SourceSelection = DestinationSelection;
            int idx = DestinationCollection.IndexOf(DestinationSelection);
            this.DestinationCollection.Remove(DestinationSelection);
            if (idx >= 0 && idx < DestinationCollection.Count)
            {
                DestinationSelection = DestinationCollection[idx];
            }
            else
            {
                DestinationSelection = null;
            }
            mIsDirty = true;
        }

        /// <summary>
        /// Gets removeallcommand.
        /// </summary>
        private RelayCommand removeAllCommand;
        public ICommand RemoveAllCommand
        {
            get
            {
                if (removeAllCommand == null)
                {
                    removeAllCommand = new RelayCommand(param => this.RemoveAllExcecute(), param => this.CanAllRemove());
                }
                return removeAllCommand;
            }
        }
        private bool CanAllRemove()
        {
            if (DestinationCollection.Count < 2)
                return false;
            return true;
        }
        /// <summary>
        /// Moves every selected item except the first back to the available list, so the first item
        /// always stays. For example, [A,B,C] leaves [A], adds B and C to the sorted available
        /// list, and selects that list's last item.
        /// </summary>
        private void RemoveAllExcecute()
        {
            if(DestinationCollection.Count < 2) return;
            for (int i = 1; i < DestinationCollection.Count; i++)
            {
                SourceCollection.Add(DestinationCollection[i]);
            }
            // Sort the Source items
            IEnumerable<string> sorting = this.SourceCollection.Where(a => !string.IsNullOrEmpty(a)); //doesn't alter the original target;
            SortedList sortlist = new SortedList();
            foreach (string item in sorting)
            {
                if (string.IsNullOrEmpty(item)) continue;
                sortlist.Add(item, item);
            }
            this.SourceCollection.Clear();
            foreach (DictionaryEntry item in sortlist)
            {
                this.SourceCollection.Add((string)item.Key);
            }

            string first = DestinationCollection[0];
            DestinationCollection.Clear();
            DestinationCollection.Add(first);
            DestinationSelection = DestinationCollection[0];
            SourceSelection = SourceCollection[SourceCollection.Count -1];
            mIsDirty = true;
        }

        /// <summary>
        /// Gets upcommand.
        /// </summary>
        private Boolean m_CommandUpEnabled;
        private RelayCommand upCommand;
        public ICommand UpCommand
        {
            get
            {
                if (upCommand == null)
                {
                    upCommand = new RelayCommand(param => this.UpExcecute(), param => this.CanUp());
                }
                return upCommand;
            }
        }
        /// <summary>
        /// Up and Down only read the flags kept by the selection setters and
        /// UpDownStatueAfterGotFocus.
        /// </summary>
        private bool CanUp()
        {
            return m_CommandUpEnabled;
        }
        /// <summary>
        /// Swaps the selected item with the one above it in the list chosen by SourceListGotFocus.
        /// Setting the selection again reruns its setter, so selecting C in [A,B,C] gives [A,C,B]
        /// with both flags on. Order changes made in the available list last only until it is next
        /// re-sorted.
        /// </summary>
        private void UpExcecute()
        {
            if (SourceListGotFocus)
            {
                if (this.SourceCollection.Count > 0 )
                {
                    int index = SourceCollection.IndexOf(SourceSelection);
                    if (index > 0)
                    {
                        index--;
                        String tmp = SourceCollection[index];
                        SourceCollection[index] = SourceSelection;
                        SourceCollection[index + 1] = tmp;
                        SourceSelection = SourceCollection[index];
                    }
                }    
            }
            else
            {
                if (this.DestinationCollection.Count > 0)
                {
                    int index = DestinationCollection.IndexOf(DestinationSelection);
                    if (index > 0)
                    {
                        index--;
                        String tmp = DestinationCollection[index];
                        DestinationCollection[index] = DestinationSelection;
                        DestinationCollection[index + 1] = tmp;
                        DestinationSelection = DestinationCollection[index];
                    }
                }
            }
        }

        /// <summary>
        /// Gets downcommand.
        /// </summary>
        private Boolean m_CommandDownEnabled;
        private RelayCommand downCommand;
        public ICommand DownCommand
        {
            get
            {
                if (downCommand == null)
                {
                    downCommand = new RelayCommand(param => this.DownExcecute(), param => this.CanDown());
                }
                return downCommand;
            }
        }
        private bool CanDown()
        {
            return m_CommandDownEnabled;
        }
        /// <summary>
        /// Works like UpExcecute but swaps with the item below. Nothing happens when the selection
        /// is last or isn't found. The flags set before the swap are recomputed by the selection
        /// setter afterwards.
        /// </summary>
        private void DownExcecute()
        {
            if (SourceListGotFocus)
            {
                if (this.SourceCollection.Count > 0)
                {
                    int index = SourceCollection.IndexOf(SourceSelection);
                    if (index >= 0 && index != this.SourceCollection.Count - 1)
                    {
                        m_CommandDownEnabled = true;
                        index++;
                        String tmp = SourceCollection[index];
                        SourceCollection[index] = SourceSelection;
                        SourceCollection[index - 1] = tmp;
                        SourceSelection = SourceCollection[index];
                    }
                }
            }
            else
            {
                if (this.DestinationCollection.Count > 0)
                {
                    int index = DestinationCollection.IndexOf(DestinationSelection);
                    if (index >= 0 && index != this.DestinationCollection.Count - 1)
                    {
                        m_CommandUpEnabled = true;
                        index++;
                        String tmp = DestinationCollection[index];
                        DestinationCollection[index] = DestinationSelection;
                        DestinationCollection[index - 1] = tmp;
                        DestinationSelection = DestinationCollection[index];
                    }
                }
            }
        }

        /// <summary>
        /// Gets saveprofilecommand.
        /// </summary>
        private RelayCommand saveProfileCommand;
        public ICommand SaveProfileCommand
        {
            get
            {
                if (saveProfileCommand == null)
                {
                    saveProfileCommand = new RelayCommand(param => this.SaveProfileExcecute(), param => this.CanSaveProfile());
                }
                return saveProfileCommand;
            }
        }
        /// <summary>
        /// The "Program" name is reserved for the default list, so it can't be saved as a profile.
        /// </summary>
        private bool CanSaveProfile()
        {
            if (TextRecapProfile == C_Program || string.IsNullOrEmpty(TextRecapProfile))
                return false;
            return true;
        }
        /// <summary>
        /// Joins the variable names of the selected descriptions, taken through mcolRecap, with
        /// commas and skips descriptions that have no entry. Descriptions mapped to "X" and "Y(2)"
        /// give "X,Y(2)". Nothing is saved when no description resolves.
        /// </summary>
        private void SaveProfileExcecute()
        {
            if (!string.IsNullOrEmpty(TextRecapProfile))
            {
                ATVINTERFACESLib.ATVObject recapobj;
                // Create a string of comma separated variables in the recap list                
                string szList = "";

                IEnumerator enu = DestinationCollection.GetEnumerator();
                while (enu.MoveNext())
                {
                    if (mcolRecap.ContainsKey(enu.Current.ToString()) && mcolRecap[enu.Current.ToString()] != null)
                    {
                        szList += mcolRecap[enu.Current.ToString()] + ",";
                    }

                }

                if (szList.Length > 0)
                {
                    // Lop of the last comma
                    szList = szList.Substring(0, szList.Length - 1);
                    // A new name creates a profile object, adds it to the app's objects and to the
                    // profile list, and selects it with isSaving set so the selected list isn't
                    // reloaded. An existing name only has its variables replaced.
                    if (this.mApp.Objects[TextRecapProfile] == null)
                    {
                        recapobj = new ATVRecapProfile.ATVRecap() as ATVINTERFACESLib.ATVObject;
                        ((ATVINTERFACESLib.IATVObject)recapobj).SetProperty(C_RecapName, TextRecapProfile);
                        ((ATVINTERFACESLib.IATVObject)recapobj).SetProperty(C_RecapVariables, szList);
                        this.mApp.Objects.Add(this.mApp, ref recapobj, TextRecapProfile, C_ATVRecap, false, 0);
                        isSaving = true;
                        AvailableProfilesCollection.Add(TextRecapProfile);
                        AvailableProfileselection = TextRecapProfile;
                        isSaving = false;
                    }
                    else
                    {
                        recapobj = this.mApp.Objects[TextRecapProfile].Value;
                        ((ATVINTERFACESLib.IATVObject)recapobj).SetProperty(C_RecapVariables, szList);
                    }
                    // In both cases, the recap file under the user customized files path is
                    // written again.
                    string recapfile = mService.UserCustomizedFilesPath;
                    recapfile += C_NORVEMEX_User_Recap_xml;
                    mService.SaveRecap(ref recapfile);
                }
            }
        }

        /// <summary>
        /// Gets deleteprofilecommand.
        /// </summary>
        private RelayCommand deleteProfileCommand;
        public ICommand DeleteProfileCommand
        {
            get
            {
                if (deleteProfileCommand == null)
                {
                    deleteProfileCommand = new RelayCommand(param => this.DeleteProfileExcecute(), param => this.CanDeleteProfile());
                }
                return deleteProfileCommand;
            }
        }
        /// <summary>
        /// Deleting needs a non-empty name other than "Program" that is present in the profile
        /// list.
        /// </summary>
        private bool CanDeleteProfile()
        {
            if (TextRecapProfile == C_Program || string.IsNullOrEmpty(TextRecapProfile))
                return false;
            if (!AvailableProfilesCollection.Contains(TextRecapProfile))
                return false;
            return true;
        }
        /// <summary>
        /// Selecting "Program" afterwards goes through the setter with isSaving false, so the
        /// default list is loaded and the name box shows "Program".
        /// </summary>
        private void DeleteProfileExcecute()
        {
            DeleteRecapProfile(TextRecapProfile);
            AvailableProfilesCollection.Remove(TextRecapProfile);
            AvailableProfileselection = C_Program;
        }

        /// <summary>
        /// Gets okcommand.
        /// </summary>
        private RelayCommand okCommand;
        public ICommand OkCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = new RelayCommand(param => this.OkExcecute(), param => this.CanOk());
                }
                return okCommand;
            }
        }
        private bool CanOk()
        {
            return true;
        }
        /// <summary>
        /// Clears mVars, then, for each selected description in order, inserts its mcolRecap
        /// variable name at position 0 and marks entry i+1 as customized.
        /// </summary>
        private void OkExcecute()
        {
            mVars.Clear(true, false);

            for (int i = 0; i < DestinationCollection.Count; i++)
            {
                mVars.Insert(this.mcolRecap[DestinationCollection[i]], (short)0);
                mVars.set_Source((short)(i + 1), ATVInterfacesVB.ATVDataSource.ATVCustomized);
            }

            // The alias stored below is what the constructor reads next time, so the dialog then
            // opens with this profile chosen in the picker.
            mExitCode = 1;

            // 2014/11/27 save the custom view 
            this.mVars.Alias_Renamed = AvailableProfileselection;
        }
        #endregion
        /// <summary>
        /// While this is true, setting AvailableProfileselection stores the name without loading a
        /// profile. The constructor and a new save set it around their own selection changes.
        /// </summary>
        private bool isSaving = false;
    }
}
