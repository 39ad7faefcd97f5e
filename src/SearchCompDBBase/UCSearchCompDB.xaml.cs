/*
 * Code-behind for the search panel. Column headers sort either list view, double-clicks reuse the
 * buttons' Add and Remove commands, and a find-next button steps the found-list selection.
 * Clicking a found-list header also switches the search-by combo to the entry with the same text.
 * Typing or changing the search-by choice clears the found list's sort, so the order produced by
 * the search shows again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using BelneLia.EDR.Components.UtilityForms.Base;
using DynamicPropertyControl;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelneLia.EDR.Components.UtilityForms.SearchCompDBBase
{
    /// <summary>
    /// Interaction logic for UCSearchCompDB.xaml
    /// </summary>
    public partial class UCSearchCompDB : UserControl
    {
        public UCSearchCompDB()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ignores clicks that do not come from a header with a column and header content, such as
        /// clicks in the list body. ResetSearchBy runs before the sort, so if the combo change
        /// clears sort descriptions through CmbSearchBy_SelectionChanged, the new sort is still
        /// added after that.
        /// </summary>
        private void CurrentCompList_GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is GridViewColumnHeader))
                return;
            if (e.OriginalSource == null || (e.OriginalSource as GridViewColumnHeader).Column == null || (e.OriginalSource as GridViewColumnHeader).Column.Header == null)
                return;

            ResetSearchBy(e.OriginalSource as GridViewColumnHeader);
            SortListView(sender,e);
        }
        /// <summary>
        /// Runs the Add button's command only when its CanExecute allows it.
        /// </summary>
        private void CurrentCompList_Item_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (btnAdd.Command.CanExecute(null))
            {
                btnAdd.Command.Execute(null);
            }
        }
        private void SelectedCompList_Item_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (btnRemove.Command.CanExecute(null))
            {
                btnRemove.Command.Execute(null);
            }
        }

        private void TxtLookingFor_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.lvwCurrentCompList.Items.SortDescriptions.Clear();
        }
        private void CmbSearchBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.lvwCurrentCompList.Items.SortDescriptions.Clear();
        }
        private void SelectedCompList_GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            SortListView(sender, e);
        }

        private void ResetSearchBy(GridViewColumnHeader columnHeader)
        {
            var gridViewColumn = columnHeader.Column;
            if (gridViewColumn == null) return;

            var headerText = gridViewColumn.Header as string;
            foreach (var searchBy in this.cmbSearchBy.ItemsSource as List<String>)
            {
                if (headerText == searchBy)
                {
                    this.cmbSearchBy.SelectedItem = searchBy;
                    break;
                }
            }
        }
        /// <summary>
        /// Works out the property to sort by. A bound column uses its binding path. The column
        /// whose header matches mwColumn's has no DisplayMemberBinding and is sorted by MW. Any
        /// other unbound column gives an empty name.
        /// </summary>
        private void SortListView(object sender, RoutedEventArgs e)
        {
            if (!(sender is ListView)) return;
            if (!(e.OriginalSource is GridViewColumnHeader)) return;
            var gridViewColumn = (e.OriginalSource as GridViewColumnHeader).Column;
            if (gridViewColumn == null) return;

            String propertyName = string.Empty;
            if (gridViewColumn.DisplayMemberBinding == null)
            {
                if (gridViewColumn.Header.ToString() == this.mwColumn.Header.ToString())
                {
                    propertyName = "MW";
                }
            }
            else
            {
                propertyName = (gridViewColumn.DisplayMemberBinding as System.Windows.Data.Binding).Path.Path;
            }
            SortListView(sender as ListView, propertyName);
        }
        /// <summary>
        /// Sorting by the same property again flips the direction. Any other property, or more than
        /// one existing sort, starts ascending. Example: three clicks on Name give ascending,
        /// descending, ascending. A wait cursor is shown during the change, and the previous
        /// override is then restored.
        /// </summary>
        private void SortListView(ListView list, string propertyName)
        {
            var originalCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            System.ComponentModel.SortDescriptionCollection sortDescriptionCollection = list.Items.SortDescriptions;
            System.ComponentModel.ListSortDirection direction = System.ComponentModel.ListSortDirection.Ascending;
            if (sortDescriptionCollection.Count == 1)
            {
                if (sortDescriptionCollection[0].PropertyName == propertyName)
                {
                    direction = sortDescriptionCollection[0].Direction == System.ComponentModel.ListSortDirection.Descending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
                }
            }
            sortDescriptionCollection.Clear();
            sortDescriptionCollection.Add(new System.ComponentModel.SortDescription(propertyName, direction));
            Mouse.OverrideCursor = originalCursor;
        }

        /// <summary>
        /// Moves the selection one row down and scrolls it into view; with no selection (-1) it
        /// goes to row 0. With 5 items at index 4, 5 &gt; 5 fails and the selection stays on the
        /// last row.
        /// </summary>
        private void FindNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.lvwCurrentCompList.Items.Count > this.lvwCurrentCompList.SelectedIndex + 1)
            {
                this.lvwCurrentCompList.SelectedIndex++;

                this.lvwCurrentCompList.ScrollIntoView(this.lvwCurrentCompList.SelectedItem);
            }
            
        }

        /// <summary>
        /// Marking Enter as handled in the preview phase keeps it from the text box's own key
        /// handling and from later handlers on the route.
        /// </summary>
        private void txtLookingFor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                e.Handled = true;
        }
    }
}
