/*
 * Holds the data behind the component search form: captions, search-by and databank choices,
 * column headers, the found list and the selected list. A handler registered in the constructor
 * keeps _SelectedCompNameList in step with _SelectedCompList by storing each selected component's
 * upper-cased CommonName, which the view model checks to stop duplicates. Labels and the search-by
 * list come from Service in the language of _App. InitFromService loads labels before the
 * search-by list, and most other steps are empty virtual hooks for derived models.
 */
using System;
using System.Collections.Generic;
using BelneLia.EDR.Basic.WPF.ViewModel;
using ATVInterfacesVB;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.Base;
using System.Collections.Specialized;

namespace BelneLia.EDR.Components.UtilityForms.SearchCompDBBase
{
    public class SearchComponentModelBase : ModelBase
    {
        #region Fields
        protected IATVApp _App;
        protected short _Stream;
        protected List<string> _SymbolList;
        #endregion
        #region Properties
        public string SelectedCaption
        {
            get { return _SelectedCaption; }
        }
        public List<string> SearchByList
        {
            get { return _SearchByList; }
        }
        public List<string> DataBankList
        {
            get { return _DataBankList; }
        }
        public List<string> HeaderList
        {
            get { return _HeaderList; }
        }
        public CompInfoList CurrentCompList
        {
            get { return _CurrentCompList; }
        }
        public CompInfoList SelectedCompList
        {
            get { return _SelectedCompList; }
        }
        public List<string> SelectedCompNameList
        {
            get { return _SelectedCompNameList; }
        }
        #endregion
        #region Properties for label
        /// <summary>
        /// These are lookup keys, not display text; C_ChemDBSearchBy names the service list that
        /// fills the search-by choices.
        /// </summary>
        internal readonly string C_ChemDBSearchBy = "ChemDBSearchBy";


        internal readonly string C_Add = "Add";
        internal readonly string C_Remove = "Remove";
        internal readonly string C_OK = "OK";
        internal readonly string C_Cancel = "Cancel";

        internal readonly string C_SearchBy = "SearchBy";
        internal readonly string C_DataBank = "Databank";
        internal readonly string C_TypeFewLetters = "TypeFewLetters";
        internal readonly string C_ClickList = "ClickList";

        internal readonly string C_SearchChemComp = "SearchChemicalComponents";
        internal readonly string C_HSSelected = "HSSelected";
        internal readonly string C_CSSelected = "CSSelected";
        internal readonly string C_Selected = "SelectedComponents";
        internal readonly string C_BJACDBName = "BJACAndStandard";
        internal readonly string C_UserDBName = "User";
        internal readonly string C_FreqDBName = "FreqUseChemical";
        #endregion
        #region Label
        protected List<IATVArray> _AppCompDataList = new List<IATVArray>();
        protected CompInfoList _PreSelectedCompList = new CompInfoList();

        protected string _SelectedCaption = string.Empty;
        protected List<string> _SearchByList = new List<string>();
        protected List<string> _DataBankList = new List<string>();
        protected List<string> _HeaderList = new List<string>();
        protected CompInfoList _CurrentCompList = new CompInfoList();
        protected CompInfoList _SelectedCompList = new CompInfoList();
        protected List<string> _SelectedCompNameList = new List<string>();
        #endregion
        #region Constructor

        public SearchComponentModelBase()
        {
            _SelectedCompList.CollectionChanged += new NotifyCollectionChangedEventHandler(_SelectedCompList_CollectionChanged);
        }

        /// <summary>
        /// Mirrors only Add and Remove actions. For Add, the new item is read back from the list at
        /// NewStartingIndex. For Remove, the first removed item is taken from OldItems and one
        /// matching upper-cased name is dropped.
        /// </summary>
        void _SelectedCompList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                _SelectedCompNameList.Add(_SelectedCompList[e.NewStartingIndex].CommonName.ToUpper());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // If the cast yields no CompInfo, the name list is left as it is.
                CompInfo c = (e.OldItems.SyncRoot as object[])[0] as CompInfo;
                if (c != null)
                {
                    _SelectedCompNameList.Remove(c.CommonName.ToUpper());
                }
            }
        }
        #endregion
        #region Method

        protected virtual void InitPreSelectedCompList()
        {
        }

        protected void InitFromService()
        {
            InitLabel();
            InitSearchByList();
        }

        protected virtual void InitLabel() { }

        /// <summary>
        /// The search-by entries also serve as column headers. They are appended to HeaderList,
        /// which the view model reads by position and which the control compares with combo entries
        /// when a header is clicked.
        /// </summary>
        protected virtual void InitSearchByList()
        {
            _SearchByList = GetListFromService(C_ChemDBSearchBy);
            _HeaderList.AddRange(this.SearchByList);
        }
        /// <summary>
        /// Copies each entry's Item text into a new list in service order; the flag passed by
        /// reference is not read afterward.
        /// </summary>
        private List<string> GetListFromService(string listName)
        {
            List<string> list = new List<string>();
            bool bVar = false;
            IATVList serviceList = Service.GetList(listName, _App.Language, ref bVar);
            for (int i = 0; i < serviceList.Count; i++)
            {
                list.Add(serviceList[i].Item);
            }
            return list;
        }

        protected virtual bool InitFromDataBase()
        {
            return true;
        }

        protected virtual void InitDBList() { }

        protected virtual void InitSelectedCompList() { }

        /// <summary>
        /// _App must be set before any caption is read, because its Language selects the text; an
        /// empty string is passed as the first argument.
        /// </summary>
        internal string GetLabel(string varName)
        {
            return Service.GetLabel(string.Empty, varName, _App.Language);
        }

        /// <summary>
        /// Both overloads do nothing here; a derived model refills _CurrentCompList when the search
        /// criteria change.
        /// </summary>
        internal virtual void UpdateCurrentCompList(int dataBankIndex, int searchByIndex, string lookingForText) { }

        internal virtual void UpdateCurrentCompList(string text) { }

        internal virtual void SaveChanges() { }
        #endregion
    }
}
