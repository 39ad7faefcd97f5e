/*
 * Code-behind for the variable-explorer list that adds selection, sorting, copying and drag
 * behaviour. The list is sorted by Name when the window loads and by a column's Tag when its
 * header is clicked. Dragging an item copies the key of the view model's CurrentVar. Copy puts the
 * selected rows on the clipboard as tab-separated text, and Ctrl+A selects every row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using BelneLia.EDR.Infrastructure.BasicDataTypes;

namespace BelneLia.EDR.Components.UtilityForms.VariableExplorer
{
    public partial class FrmVarExplorer
    {
        private static readonly string def_Name = "Name";
        /// <summary>
        /// Recorded on left press and compared on mouse move to decide whether a drag has begun.
        /// </summary>
        private Point startPoint;

        public FrmVarExplorer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the item under a right click, so actions that follow apply to that row.
        /// </summary>
        private void Item_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var listViewItem = sender as ListViewItem;
            if (listViewItem != null)
            {
                listViewItem.IsSelected = true;
            }
        }

        private void Item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
            var listViewItem = sender as ListViewItem;
            if (listViewItem != null)
            {
                listViewItem.IsSelected = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SortListView(varList, def_Name);
        }

        /// <summary>
        /// A drag starts only while the left button is held and the pointer has moved at least the
        /// system drag distance on both axes.
        /// </summary>
        private void Item_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector dragDistance = startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed &&
                Math.Abs(dragDistance.X) >= SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(dragDistance.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {

                try
                {
                    // Moves that start in a TextBox are left alone so its text can still be
                    // selected.
                    if (!(e.OriginalSource is TextBox))
                    {
                        if ((DataContext as VariableExplorer.VarExplorer).CurrentVar != null)
                            DragDrop.DoDragDrop(sender as DependencyObject, (DataContext as VariableExplorer.VarExplorer).CurrentVar.Key, DragDropEffects.Copy);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The clicked header's Tag names the property to sort by. Headers without a Tag are
        /// ignored.
        /// </summary>
        private void Header_Click(object sender, RoutedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView == null)
                return;

            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked == null)
                return;

            var sortKey = headerClicked.Tag as string;
            if (string.IsNullOrEmpty(sortKey))
                return;

            SortListView(listView, sortKey);
        }

        private void SortListView(ListView list, string propertyName)
        {
            if (list == null)
                return;

            // Replaces any earlier sort, so only one column sorts at a time, always ascending.
            list.Items.SortDescriptions.Clear();
            list.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription(propertyName, ListSortDirection.Ascending));
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList list = this.varList.SelectedItems;
            string clipboardContent = string.Empty;
            foreach (object item in list)
            {
                VarPropertyItem varProperty = item as VarPropertyItem;
                if (varProperty != null)
                {
                    // Writes one line per selected variable, with six tab-separated fields ending
                    // in CRLF, in SelectedItems order.
                    clipboardContent += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\r\n", varProperty.Name, varProperty.DataType, varProperty.Category, varProperty.Type, varProperty.Value, varProperty.Description);
                }
            }

            // Leaves the clipboard untouched when nothing was selected.
            if (!string.IsNullOrWhiteSpace(clipboardContent))
            {
                Clipboard.Clear();
                Clipboard.SetData(DataFormats.Text, clipboardContent);
            }
        }

        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        private void VarList_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ListView list = sender as ListView;
            if (list == null)
            {
                return;
            }

            if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                list.SelectAll();
            }
        }
    }
}
