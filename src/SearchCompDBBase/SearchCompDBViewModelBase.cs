/*
 * Supplies the view model behind the component search form and the list types it shows. CompInfo
 * holds one component's data and picks its searchable text. CompInfoList filters components by a
 * typed fragment and ranks them by where the fragment occurs. SearchCompDBViewModelBase exposes
 * captions, headers and the two lists held by a SearchComponentModelBase. Changes to the search-by
 * choice or the typed text go to the model or to a virtual hook, after which the first found
 * component is selected; a databank change only calls a virtual hook. Add and Remove commands move
 * components between the found list and the selected list, and two private flags gate each command
 * until the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneLia.EDR.Basic.WPF.ViewModel;
using ATVInterfacesVB;
using ATVInterfaces;
using BelneLia.EDR.Components.UtilityForms.Base;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using BelneLia.EDR.TableManager;

namespace BelneLia.EDR.Components.UtilityForms.SearchCompDBBase
{
    /// <summary>
    /// Plain data for one component row. The constructor sets the text fields to empty strings and
    /// leaves ID, Family and MW null, so SearchString returns a non-null string unless a caller
    /// assigns null.
    /// </summary>
    public class CompInfo
    {
        public CompInfo()
        {
            this.ID = null;
            this.Name = string.Empty;
            this.Family = null;
            this.Formula = string.Empty;
            this.CommonName = string.Empty;
            this.MW = null;
            this.Composition = string.Empty;
            this.Source = string.Empty;
        }
        public int? ID { get; set; }
        public string Name { get; set; }
        public int? Family { get; set; }
        public string Formula { get; set; }
        public string CommonName { get; set; }
        public double? MW { get; set; }
        public string Composition { get; set; }
        public string Source { get; set; }

        /// <summary>
        /// Returns the text a search matches against: Formula when searchBy equals
        /// SearchByEnum.Formula, and CommonName for CommonNameAndSynonyms or any other value,
        /// including -1.
        /// </summary>
        public string SearchString(int searchBy)
        {
            string s;
            switch (searchBy)
            {
                case (int)SearchByEnum.Formula:
                    s = Formula;
                    break;
                case (int)SearchByEnum.CommonNameAndSynonyms:
                    s = CommonName;
                    break;
                default:
                    s = CommonName;
                    break;
            }
            return s;
        }
    }

    public class CompInfoList : ObservableCollection<CompInfo>
    {
        /// <summary>
        /// Builds a new list of the items whose search text contains text, ignoring case, ordered
        /// by where the match starts. Each hit is inserted before the first earlier hit whose match
        /// starts later, so ties keep source order. Example with "eth": Methane (match at 1) goes
        /// in first, then Ethanol (match at 0) is inserted ahead of it, giving Ethanol, Methane. An
        /// empty text matches at 0 everywhere, so every item comes back in source order.
        /// </summary>
        public CompInfoList GetMatch(string text, int searchBy)
        {
            CompInfoList list = new CompInfoList();
            foreach (CompInfo info in this.Items)
            {
                int i = info.SearchString(searchBy).IndexOf(text, StringComparison.OrdinalIgnoreCase);
                if (i >= 0)
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        int v = list[j].SearchString(searchBy).IndexOf(text, StringComparison.OrdinalIgnoreCase);
                        if (i < v)
                        {
                            // InsertItem is the protected Collection<T> hook, reachable here
                            // because list is also a CompInfoList; ObservableCollection raises its
                            // change notification from it.
                            list.InsertItem(j,info);
                            break;
                        }
                    }
                    // Reached for the first hit and for any hit no earlier hit outranks; an item
                    // just inserted above is found by Contains and not added a second time.
                    if (!list.Contains(info))
                    {
                        list.Add(info);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Appends the items in order; ObservableCollection raises one Add notification per item,
        /// not one for the batch.
        /// </summary>
        public void AddMultipleComponents(CompInfoList list)
        {
            foreach(CompInfo info in list)
            {
                this.Add(info);
            }
        }
    }
    /// <summary>
    /// Derives from DependencyObject so the interaction properties below can use
    /// dependency-property change callbacks to react to the view.
    /// </summary>
    public class SearchCompDBViewModelBase : DependencyObject
    {
        #region Fields
        protected SearchComponentModelBase _BaseModel;
        protected string _WinTitle = string.Empty;
        #endregion
        #region Constructor
        /// <summary>
        /// If the model's found list already has entries, the first one is selected, so Add has a
        /// target straight away.
        /// </summary>
        public SearchCompDBViewModelBase(SearchComponentModelBase model)
        {
            _BaseModel = model;
            if(CurrentCompList.Count!=0)
            CurrentCompListSelectedItem = CurrentCompList[0];
        }
        #endregion
        #region Property
        public string WinTitle
        {
            get { return _WinTitle; }
        }
        public string LblTypeFewLettersCaption
        {
            get { return _BaseModel.GetLabel(_BaseModel.C_TypeFewLetters); }
        }
        public string LblClickListCaption
        {
            get { return _BaseModel.GetLabel(_BaseModel.C_ClickList); }
        }
        /// <summary>
        /// The colon is appended only to a non-empty label, so a missing label shows blank instead
        /// of a lone colon; the databank caption below works the same way.
        /// </summary>
        public string LblSearchByCaption
        {
            get
            {
                string temp = _BaseModel.GetLabel(_BaseModel.C_SearchBy);
                if (!string.IsNullOrEmpty(temp))
                {
                    temp = temp + ":";
                }
                return temp;
            }
        }
        public string LblDatabankCaption
        {
            get
            {
                string temp = _BaseModel.GetLabel(_BaseModel.C_DataBank);
                if (!string.IsNullOrEmpty(temp))
                {
                    temp = temp + ":";
                }
                return temp;
            }
        }
        public string LblSelectedCaption
        {
            get { return _BaseModel.SelectedCaption; }
        }


        /// <summary>
        /// Unlike the other captions, the add and remove captions return the model's key strings
        /// directly instead of looking them up through GetLabel.
        /// </summary>
        public string BtnAddCaption
        {
            get { return _BaseModel.C_Add; }
        }
        public string BtnRemoveCaption
        {
            get { return _BaseModel.C_Remove; }
        }
        public string BtnOKCaption
        {
            get { return _BaseModel.GetLabel(_BaseModel.C_OK); }
        }
        public string BtnCancelCaption
        {
            get { return _BaseModel.GetLabel(_BaseModel.C_Cancel); }
        }
        /// <summary>
        /// Headers are read from the model's HeaderList by position: 0 name, 1 formula, 2 MW. These
        /// three getters assume at least three entries.
        /// </summary>
        public string NameHeader
        {
            get { return _BaseModel.HeaderList[0]; }
        }
        public string FormulaHeader
        {
            get { return _BaseModel.HeaderList[1]; }
        }
        public string MWHeader
        {
            get { return _BaseModel.HeaderList[2]; }
        }
        /// <summary>
        /// The fourth header is optional; with fewer than four entries the ID column gets an empty
        /// header.
        /// </summary>
        public string IDHeader
        {
            get 
            {
                if (_BaseModel.HeaderList.Count < 4) 
                    return string.Empty;
                return _BaseModel.HeaderList[3]; 
            }
        }

        public List<string> SearchByList
        {
            get { return _BaseModel.SearchByList; }
        }
        public List<string> DataBankList
        {
            get { return _BaseModel.DataBankList; }
        }
        public CompInfoList CurrentCompList
        {
            get { return _BaseModel.CurrentCompList; }
        }
        public CompInfoList SelectedCompList
        {
            get { return _BaseModel.SelectedCompList; }
        }

        #endregion
        #region Property for Interaction      
        public CompInfo CurrentCompListSelectedItem
        {
            get { return (CompInfo)GetValue(CurrentCompListSelectedItemProperty); }
            set { SetValue(CurrentCompListSelectedItemProperty, value); }
        }
        public static readonly DependencyProperty CurrentCompListSelectedItemProperty =
            DependencyProperty.Register("CurrentCompListSelectedItem", typeof(CompInfo), typeof(SearchCompDBViewModelBase), new PropertyMetadata(CurrentCompListSelectedItemPropertyChanged));
        /// <summary>
        /// Recomputes the add flag on each found-list selection change: adding is allowed only if
        /// the item's upper-cased CommonName is not yet among the selected names. A null selection
        /// leaves the flag as it was, and CanAdd rejects null on its own.
        /// </summary>
        private static void CurrentCompListSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchCompDBViewModelBase viewModel = d as SearchCompDBViewModelBase;
            if (viewModel.CurrentCompListSelectedItem != null)
            {
                viewModel._CanAdd = !viewModel._BaseModel.SelectedCompNameList.Contains(viewModel.CurrentCompListSelectedItem.CommonName.ToUpper());
            }
        }

        public CompInfo SelectedCompListSelectedItem
        {
            get { return (CompInfo)GetValue(SelectedCompListSelectedItemProperty); }
            set { SetValue(SelectedCompListSelectedItemProperty, value); }
        }
        public static readonly DependencyProperty SelectedCompListSelectedItemProperty =
            DependencyProperty.Register("SelectedCompListSelectedItem", typeof(CompInfo), typeof(SearchCompDBViewModelBase), new PropertyMetadata(SelectedCompListSelectedItemPropertyChanged));
        /// <summary>
        /// Any new selection in the selected list, including null, re-enables Remove; CanRemove
        /// still demands a non-null item.
        /// </summary>
        private static void SelectedCompListSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchCompDBViewModelBase viewModel = d as SearchCompDBViewModelBase;
            viewModel._CanRemove = true;
        }

        public int SearchBySelectedIndex
        {
            get { return (int)GetValue(SearchBySelectedIndexProperty); }
            set
            {
                SetValue(SearchBySelectedIndexProperty, value);
            }
        }
        public static readonly DependencyProperty SearchBySelectedIndexProperty =
DependencyProperty.Register("SearchBySelectedIndex", typeof(int), typeof(SearchCompDBViewModelBase), new PropertyMetadata(-1, SearchBySelectedIndexPropertyChanged));
        /// <summary>
        /// Reruns the model's search with the current databank index, the new search-by index and
        /// the current text, then selects the first result. The index stays at its default of -1
        /// until the view sets one.
        /// </summary>
        private static void SearchBySelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchCompDBViewModelBase viewModel = d as SearchCompDBViewModelBase;
            viewModel._BaseModel.UpdateCurrentCompList(viewModel.DataBankSelectedIndex, (int)e.NewValue, viewModel.LookingForText);

            if (viewModel.CurrentCompList.Count != 0)
                viewModel.CurrentCompListSelectedItem = viewModel.CurrentCompList[0];
        }

        public int DataBankSelectedIndex
        {
            get { return (int)GetValue(DataBankSelectedIndexProperty); }
            set
            {
                SetValue(DataBankSelectedIndexProperty, value);
            }
        }
        public static readonly DependencyProperty DataBankSelectedIndexProperty =
DependencyProperty.Register("DataBankSelectedIndex", typeof(int), typeof(SearchCompDBViewModelBase), new PropertyMetadata(-1, DataBankSelectedIndexPropertyChanged));
        private static void DataBankSelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = d as SearchCompDBViewModelBase;
            viewModel.OnDataBankSelectedIndexPropertyChanged();
        }
        /// <summary>
        /// Hook for derived view models. The base does nothing here, and unlike the other two
        /// handlers it does not reselect the first entry.
        /// </summary>
        protected virtual void OnDataBankSelectedIndexPropertyChanged()
        {
        }

        public string LookingForText
        {
            get { return (string)GetValue(LookingForTextProperty); }
            set { SetValue(LookingForTextProperty, value); }
        }
        public static readonly DependencyProperty LookingForTextProperty =
            DependencyProperty.Register("LookingForText", typeof(string), typeof(SearchCompDBViewModelBase), new PropertyMetadata(string.Empty, LookingForTextPropertyChanged));
        /// <summary>
        /// The hook runs before the first entry is selected, so the selection is taken from the
        /// list as the hook leaves it.
        /// </summary>
        private static void LookingForTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchCompDBViewModelBase viewModel = d as SearchCompDBViewModelBase;
            viewModel.OnLookingForTextPropertyChanged();
            if (viewModel.CurrentCompList.Count != 0)
                viewModel.CurrentCompListSelectedItem = viewModel.CurrentCompList[0];
        }
        protected virtual void OnLookingForTextPropertyChanged()
        {
        }
        #endregion
        #region Command
        /// <summary>
        /// Created on first read and then reused, so every binding shares one command instance.
        /// </summary>
        private RelayCommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new RelayCommand((param) => this.Add(),
                        (param) => this.CanAdd());
                }
                return _AddCommand;
            }
        }
        /// <summary>
        /// Add needs a non-empty found list, a selected item, and the flag set by the selection
        /// callback or by Remove.
        /// </summary>
        private bool CanAdd()
        {
            if (CurrentCompList.Count == 0)
                return false;
            if (CurrentCompListSelectedItem == null)
                return false;
            if (!_CanAdd)
                return false;
            return true;
        }
        /// <summary>
        /// The name check is repeated here, so a component whose upper-cased CommonName is already
        /// selected is never added twice. Adding it makes the model's collection handler record
        /// that name. Clearing the flag blocks a second Add of the same item, because setting the
        /// same selection again raises no change callback.
        /// </summary>
        private void Add()
        {
            if (!_BaseModel.SelectedCompNameList.Contains(CurrentCompListSelectedItem.CommonName.ToUpper()))
            {
                SelectedCompList.Add(CurrentCompListSelectedItem);
            }
            _CanAdd = false;
        }


        private RelayCommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand((param) => this.Remove(),
                        (param) => this.CanRemove());
                }
                return _RemoveCommand;
            }
        }
        private bool CanRemove()
        {
            if (SelectedCompList.Count == 0)
                return false;
            if (SelectedCompListSelectedItem == null)
                return false;
            if (!_CanRemove)
                return false;
            return true;
        }
        /// <summary>
        /// If the removed item is also the current found-list selection, Add is re-enabled here,
        /// since that unchanged selection would not fire its callback. Removing the item from
        /// SelectedCompList makes the model drop its name, and Remove is then switched off.
        /// </summary>
        private void Remove()
        {
            if (CurrentCompListSelectedItem == SelectedCompListSelectedItem)
            {
                _CanAdd = true;
            }
            SelectedCompList.Remove(SelectedCompListSelectedItem);
            _CanRemove = false;
        }


        private RelayCommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                if (_OKCommand == null)
                {
                    _OKCommand = new RelayCommand((param) => this.OK(),
                        (param) => this.CanOK());
                }
                return _OKCommand;
            }
        }
        private bool CanOK()
        {
            return true;
        }
        /// <summary>
        /// Hands persistence to the model's SaveChanges, which does nothing in the base model.
        /// </summary>
        private void OK()
        {
            _BaseModel.SaveChanges();
        }
        #endregion

        /// <summary>
        /// Command gates kept outside the dependency properties. Both start true and are changed
        /// only by the two selection callbacks, Add and Remove.
        /// </summary>
        private bool _CanAdd = true;
        private bool _CanRemove = true;

        /// <summary>
        /// Called from the window's OnClosing. The base does nothing, and derived view models can
        /// save here.
        /// </summary>
        internal virtual void SaveWhenClosing() { }
    }
}
