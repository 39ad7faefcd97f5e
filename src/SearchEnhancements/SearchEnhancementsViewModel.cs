using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Input;
using BelneLia.EDR.Components.UtilityForms.Base;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.CommonControls.DataGrids;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    /// <summary>
    /// ViewModel for the enhanced surface search form
    /// </summary>
    public class SearchEnhancementsViewModel : NotifiableBase, IDisposable
    {
        private readonly Enhancements model;
        private ExchangerSide selectedSide;
        private EnhancementItem originalItem;
        private EnhancementItem addedItem;
        private ExchangerSide addedSide;

        public SearchEnhancementsViewModel(Enhancements model, ExchangerSide side, int selectedShellInternalId, int selectedTubeInternalId, FormTabViewModelBase tabViewModel)
        {
            this.model = model;
            this.CheckItem(ExchangerSide.Shell, selectedShellInternalId);
            this.CheckItem(ExchangerSide.Tube, selectedTubeInternalId);
            ((INotifyPropertyChanged)this.model.GetAllEnhancements(ExchangerSide.Shell)).PropertyChanged += this.Enhancements_PropertyChanged;
            ((INotifyPropertyChanged)this.model.GetAllEnhancements(ExchangerSide.Tube)).PropertyChanged += this.Enhancements_PropertyChanged;
            this.SelectedSide = side;
            this.AddCommand = new RelayCommand(p => this.Add(), p => this.addedItem == null && this.AllEnhancements != null);
            this.EditCommand = new RelayCommand(p => this.Edit(), p => this.SelectedItem != null);
            this.DeleteCommand = new RelayCommand(p => this.Delete(), p => this.SelectedItem != null);
        }

        #region Public Properties

        public ExchangerSide SelectedSide
        {
            get { return this.selectedSide; }
            set
            {
                this.selectedSide = value;
                Notify(nameof(SelectedSide));
                Notify(nameof(AllEnhancements));
                this.SetSelectedItem();
            }
        }

        /// <summary>
        /// The enhancements of the selected side; null while no side is selected.
        /// </summary>
        public EnhancementItems AllEnhancements { get { return this.model.GetAllEnhancements(this.SelectedSide); } }

        /// <summary>
        /// The checked enhancement of the selected side.
        /// </summary>
        public EnhancementItem SelectedItem { get { return this.AllEnhancements?.CheckedItem; } }

        /// <summary>
        /// The data sheet of the selected item (rows Re, Co and F), edited in the grid.
        /// </summary>
        public DataView DataSheet { get; private set; }

        public ICommand AddCommand { get; private set; }

        public ICommand EditCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Shows the checked item and its data sheet; the model saves the grid from CurrentDataGrid.
        /// </summary>
        public void SetSelectedItem()
        {
            this.originalItem = this.SelectedItem?.Clone();
            var table = this.SelectedItem == null ? null : this.model.GetDataSheet(this.SelectedSide, this.SelectedItem.InternalId);
            table = table ?? Enhancements.GetEmptyDataSheet();
            this.model.CurrentDataGrid = new EDRInputRowDataGridViewModel(table);
            this.DataSheet = table.DefaultView;
            Notify(nameof(SelectedItem));
            Notify(nameof(DataSheet));
        }

        /// <summary>
        /// The checked item of each side with its data rows.
        /// </summary>
        public SearchEnhancementsResult GetResult()
        {
            var shell = this.model.GetAllEnhancements(ExchangerSide.Shell).CheckedItem;
            var tube = this.model.GetAllEnhancements(ExchangerSide.Tube).CheckedItem;
            return new SearchEnhancementsResult
            {
                ShellID = shell,
                TubeID = tube,
                ShellData = shell == null ? null : this.model.GetEnhancementDataItems(ExchangerSide.Shell, shell.InternalId),
                TubeData = tube == null ? null : this.model.GetEnhancementDataItems(ExchangerSide.Tube, tube.InternalId)
            };
        }

        /// <summary>
        /// Drops the grid edits that were not saved: the sheet of the checked item is read again.
        /// </summary>
        public void RestoreEnhancementDataGrid()
        {
            this.SetSelectedItem();
        }

        /// <summary>
        /// Stops following the checked items; an enhancement still being added is taken out of the
        /// model's list.
        /// </summary>
        public void Dispose()
        {
            ((INotifyPropertyChanged)this.model.GetAllEnhancements(ExchangerSide.Shell)).PropertyChanged -= this.Enhancements_PropertyChanged;
            ((INotifyPropertyChanged)this.model.GetAllEnhancements(ExchangerSide.Tube)).PropertyChanged -= this.Enhancements_PropertyChanged;
            this.CancelAdd();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Checking or unchecking an item of the shown side shows the new checked item.
        /// </summary>
        private void Enhancements_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EnhancementItems.CheckedItem) && sender == this.AllEnhancements)
            {
                this.SetSelectedItem();
            }
        }

        private void CheckItem(ExchangerSide side, int internalId)
        {
            var items = this.model.GetAllEnhancements(side);
            items.SetCheckedItem(internalId);
            if (items.CheckedItem != null)
            {
                items.CheckedItem.IsChecked = true;
            }
        }

        /// <summary>
        /// Starts a new enhancement with an empty sheet; Edit saves it once it has a name and an ID.
        /// </summary>
        private void Add()
        {
            this.addedItem = this.model.StartAddEnhancement(this.SelectedSide);
            this.addedSide = this.SelectedSide;
            this.addedItem.IsChecked = true;
        }

        /// <summary>
        /// Saves the name, ID and sheet of the checked item.
        /// </summary>
        private void Edit()
        {
            var item = this.SelectedItem;
            if (item == this.addedItem)
            {
                this.model.CommitAddEnhancement(this.SelectedSide, item);
                if (this.AllEnhancements.Contains(item))
                {
                    // Not saved without a name and an ID.
                    return;
                }
                this.addedItem = null;
                // The list is read again from the databank: check the new row.
                this.AllEnhancements.Last(i => i.Id == item.Id).IsChecked = true;
            }
            else
            {
                this.model.UpdateEnhancement(this.SelectedSide, item, this.originalItem);
                this.SetSelectedItem();
            }
        }

        private void Delete()
        {
            if (this.SelectedItem == this.addedItem)
            {
                this.CancelAdd();
            }
            else
            {
                this.model.DeleteEnhancement(this.SelectedSide, this.SelectedItem);
                this.AllEnhancements.CheckedItem = null;
            }
        }

        private void CancelAdd()
        {
            if (this.addedItem == null)
            {
                return;
            }
            var items = this.model.GetAllEnhancements(this.addedSide);
            if (items.CheckedItem == this.addedItem)
            {
                items.CheckedItem = null;
            }
            this.model.CancelAddEnhancement(this.addedSide, this.addedItem);
            this.addedItem = null;
        }

        #endregion Private Methods
    }
}
