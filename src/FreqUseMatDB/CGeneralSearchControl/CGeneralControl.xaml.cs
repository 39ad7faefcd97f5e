using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using System.ComponentModel;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.Helper;

using ATVInterfaces;
using BelneLia.EDR.Components.MaterialDB.ViewModelHelper;


namespace BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.CGeneralSearchControl
{
    /// <summary>
    /// Interaction logic for CGeneralControl.xaml
    /// </summary>
    public partial class CGeneralControl : UserControl
    {
        public CGeneralControl()
        {
            InitializeComponent();
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The OptionChanged handler is attached once, on the first text change after a
            // CGeneralSearchViewModel is the DataContext. The flag stops a second handler being
            // added on later keystrokes.
            if (eventLinked == false)
            {
                CGeneralSearchViewModel VM = this.DataContext as CGeneralSearchViewModel;
                if (VM != null)
                {
                    VM.OptionChanged += new EventHandler<EventArgs>(SelectedOptionChanged);
                    eventLinked = true;
                }
            }

            // New text always searches from the first item.
            Search(0);
        }

        /// <summary>
        /// Changing the search option or pressing Find continues from the item after the current
        /// selection.
        /// </summary>
        void SelectedOptionChanged(object sender, EventArgs e)
        {
            Search(-1);
        }

        private void FindNext_Click(object sender, RoutedEventArgs e)
        {
            Search(-1);
        }
        private bool eventLinked = false;
        MaterialDataItems listItems;

        private void lvwList_Click(object sender, RoutedEventArgs e)
        {
            // if user clicked on a column header (single click to avoid the suprise of it to take effect after a delay),
            // sort the lsit based on that column
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumn column = (e.OriginalSource as GridViewColumnHeader).Column;
                if (column != null)
                {
                    string sortBy = string.Empty;
                    // A column without DisplayMemberBinding is sortable only if its header equals
                    // VM.No. Any other such column clears the sort and adds nothing, so the list
                    // returns to source order.
                    if (column.DisplayMemberBinding == null)
                    {
                        CGeneralSearchViewModel VM = this.DataContext as CGeneralSearchViewModel;
                        if (VM != null)
                        {
                            if (VM.No == column.Header.ToString()) // matched No
                            {
                                sortBy = "MaterialNo";
                            }

                        }
                    }
                    else
                    {
                        sortBy = ((column.DisplayMemberBinding) as System.Windows.Data.Binding).Path.Path;
                    }


                    SortDescriptionCollection sdc = lvwList.Items.SortDescriptions;
                    ListSortDirection direction = ListSortDirection.Ascending;
                    if (sdc.Count > 0)
                    {
                        // Ascending is 0 and Descending is 1, so (d + 1) % 2 flips the direction.
                        // The new direction is the opposite of the first existing sort
                        // description, whichever column that was. The first click on any column
                        // sorts ascending.
                        direction = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);  // want to reverse the direction to ascending or descending
                        sdc.Clear();
                    }
                    if (!string.IsNullOrEmpty(sortBy))
                    {
                        sdc.Add(new SortDescription(sortBy, direction));
                    }
                    // if sorting by material type or class, then sub sort it by material no.
                    // this is to group items by type 
                    if (sortBy == "MaterialType")
                    {
                        sdc.Add(new SortDescription("MaterialNo", ListSortDirection.Ascending));
                    }
                    if (sortBy == "MaterialClass")
                    {
                        sdc.Add(new SortDescription("MaterialNo", ListSortDirection.Ascending));
                    }
                }
            }
        }

        /// <summary>
        /// startRow -1 begins after the selected item, or at item 0 when nothing is selected, since
        /// IndexOf gives -1. startRow 0 is mapped to -1 so the loop begins at item 0.
        /// </summary>
        private void Search(int startRow = -1)
        {
            // startRow specifies where to begin search. When -1 (default), begin at the item after the selected one; when 0, begin at first item
            // resize list items
            CGeneralSearchViewModel VM = this.DataContext as CGeneralSearchViewModel;
            string searchPattern = this.txtSearch.Text.ToLower();
            bool bFromBegin = false;

            EDROptionBoxViewModel searchOptions = optbSearchOption.DataContext as EDROptionBoxViewModel;
            // When the first option is checked, names must start with the pattern; otherwise they
            // only need to contain it. The comparison is case-insensitive and ignores surrounding
            // spaces in names. An empty pattern matches the first item reached.
            if (searchOptions.SourceCollection[0].IsChecked)
            {
                bFromBegin = true;
            }

            else
            {
                bFromBegin = false;
            }

            VM.resizelist(searchPattern, bFromBegin); //resize item list to reduce search requirement

            // The item source is cached on the first call that finds a non-empty list. Later calls
            // reuse that cached list.
            if (this.listItems == null)
            {
                this.listItems = this.lvwList.ItemsSource as MaterialDataItems;
                if (listItems == null || listItems.Count == 0)  // quit if the items source is empty
                    return;
            }

            MaterialDataItem selectedItem = this.lvwList.SelectedItem as MaterialDataItem;
            if (startRow == -1)
            {
                startRow = this.listItems.IndexOf(selectedItem);
            }
            else if (startRow == 0)
            {
                startRow = -1;
            }

            bool bFound = false;
            int index = -1;

            for (int i = startRow + 1; i < this.listItems.Count; i++)
            {
                if (bFromBegin)  // only check items beginning with the searching pattern 
                {
                    if (listItems[i].MaterialName.Trim().ToLower().StartsWith(searchPattern))
                    {
                        bFound = true;
                        index = i;
                        break;
                    }
                }
                else
                {
                    if (listItems[i].MaterialName.Trim().ToLower().Contains(searchPattern))
                    {
                        bFound = true;
                        index = i;
                        break;
                    }
                }
            }
            // The wrap-around covers items up to startRow, so a lone match that is already
            // selected is found again. It is skipped when the first pass already began at item 0.
            if (!bFound && startRow >= 0) // if nothing was found, search again from the beginning
            {
                for (int i = 0; i <= startRow; i++)
                {
                    if (bFromBegin) // only check items beginning with the searching pattern 
                    {
                        if (listItems[i].MaterialName.Trim().ToLower().StartsWith(searchPattern))
                        {
                            bFound = true;
                            index = i;
                            break;
                        }
                    }
                    else
                    {
                        if (listItems[i].MaterialName.Trim().ToLower().Contains(searchPattern))
                        {
                            bFound = true;
                            index = i;
                            break;
                        }
                    }
                }
            }
            // The Find button stays enabled only while the current pattern has a match.
            if (bFound && index >= 0)
            {
                this.btnFind.IsEnabled = true;
                // index is in the source list; the item itself is selected, as a sort reorders the view.
                this.lvwList.SelectedItem = listItems[index];
                this.lvwList.ScrollIntoView(this.lvwList.SelectedItem);
            }
            else
            {
                this.btnFind.IsEnabled = false;
            }
        }
    }
}
