/*
 * Runs a variable search dialog that lists matches, previews the form tab holding the selected
 * match and can jump to that tab in the main window. A selection change finds or loads the form's
 * view in the app's region. UpdateView then detaches the tab's content control from its
 * TearOffItemsControl and shows it, scaled and highlighted, in grdPreview; DisposeView hands it
 * back before the next preview and on closing. When the previewed tab is also the one showing in
 * the main window, a VisualBrush mirror fills the place the real control has left, and the mouse
 * entering or leaving the dialog swaps the two. Go to selects the tab through the form's view
 * model, sets _IsGoto so highlights survive, and closes the dialog. CheckPreviewEvent and the
 * form's tab-change event move the borrowed control between the preview and the form as the shown
 * form or tab changes.
 */
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.BasicBOStates;
using BelneLia.EDR.Infrastructure.BasicDataTypes;
using BelneLia.EDR.Infrastructure.ErrorReporter;
using BelneLia.EDR.Infrastructure.Events;
using BelneLia.EDR.Infrastructure.Utilities;
using Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using BelneLia.EDR.Infrastructure.CommonControls;
using BelneLia.EDR.Infrastructure.EDRModelManager.RealModel;
using BelneLia.EDR.Infrastructure.CommonTools;
using BelneLia.EDR.Infrastructure.EDRModelManager.ModelManager;
using Size = System.Windows.Size;

namespace BelneLia.EDR.Components.UtilityForms.SearchVariable
{
    /// <summary>
    /// Interaction logic for SearchVariableDlg.xaml
    /// </summary>
    public partial class SearchVariableDlg
    {
        /// <summary>
        /// Substrings looked for in a selected item's VariableLocation, and in CheckPreview's form
        /// keys, to tell property-data forms apart and to tell their composition kind from their
        /// properties kind.
        /// </summary>
        private static readonly string PropertyDataFormKey = "PropertyData", CompositionFormKey = "Compositions", PropertyFormKey = "Properties";
        /// <summary>
        /// A location containing this marks a result form. It gets no preview, and on Go to it is
        /// found or loaded before its variable is highlighted.
        /// </summary>
        private static readonly string ResultFormKey = ".Results.";
        /// <summary>
        /// Stream number used for every property view request and for matching property form keys
        /// in CheckPreview.
        /// </summary>
        private static readonly int DefaultStream = 1;
        private SearchVariableViewModel _Model;
        private static readonly string PreViewNoMsg = "No preview";
        private static readonly string PreViewLoadingMsg = "Loading preview...";
        private static readonly string PreViewLoadedMsg = "Preview loaded";
        private static readonly string PreViewFailedMsg = "Load preview failed";
        private static readonly string PreViewTabHideMsg = "No preview, selected variable is invisible";
        private static readonly string PreViewResultFormMsg = "No preview for result form";
        /// <summary>
        /// The tab content control borrowed from the form into the preview, with the
        /// TearOffItemsControl it came from; DisposeView puts it back into that parent and clears
        /// both.
        /// </summary>
        private UserControl _TabView;
        private Infrastructure.Controls.TearOffItemsControl _TabViewParent;
        /// <summary>
        /// View model of the previewed or target form. ImplementGoto selects the tab through it,
        /// and CheckPreview does nothing while it is null.
        /// </summary>
        private FormViewModelBase _FormViewModel;
        private bool _IsFirstPreview = true;
        /// <summary>
        /// Captured on the first preview only, before any view is put into grdPreview, and used by
        /// SetScale as the space to fit.
        /// </summary>
        private Size _GrdActualSize;
        private Cursor _PreCursor;
        /// <summary>
        /// Last selection that was previewed; a new selection with the same form, tab position and
        /// variable skips reloading.
        /// </summary>
        private VariableItem _PreSelectedVariable;
        /// <summary>
        /// Set by Go to. It makes FormView_Loaded highlight and navigate instead of previewing,
        /// stops CheckPreview, and keeps highlights when DisposeView runs on closing.
        /// </summary>
        private bool _IsGoto;
        private readonly IUnityContainer _container;
        /// <summary>
        /// Mirror of _TabView drawn through _DummyViewBrush on _DummyViewCanvas and built once by
        /// InitDummyView; it fills whichever place the real control has left.
        /// </summary>
        private UserControl _DummyView;
        private VisualBrush _DummyViewBrush;
        private Canvas _DummyViewCanvas;
        /// <summary>
        /// True while the mouse handlers are attached and the real and mirror views swap places.
        /// </summary>
        private bool _IsAlternatingViews;

        public SearchVariableDlg(IUnityContainer container)
        {
            InitializeComponent();
            _container = container;
            // Unsubscribed in OnClosing; CheckPreview receives the form node key carried by the
            // event.
            _container.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<CheckPreviewEvent>().Subscribe(CheckPreview);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            previewMsg.Text = PreViewNoMsg;
            // The view model is read from DataContext on load, so it must be set before the window
            // is shown; with none set, selection changes are never observed.
            _Model = DataContext as SearchVariableViewModel;
            if (_Model != null)
            {
                _Model.PropertyChanged += Model_PropertyChanged;
                _Model.CurrentProgressPercentage = 0;
            }

            // An item selected before the window opened gets its preview right away, since no
            // property change will report it.
            if (_Model != null && _Model.SelectedVariableItem != null)
            {
                SelectionItemChanged();
            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes matter here; every other model property change is ignored.
            if (e.PropertyName != "SelectedVariableItem")
            {
                return;
            }

            SelectionItemChanged();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            Search();
        }

        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {
            Search();
        }

        private void Search()
        {
            // Whitespace-only text counts as empty and only reports an informational message;
            // otherwise the untrimmed text goes to the model's search.
            if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
            {
                ErrorReporter.ReportError("SearchVariable", ErrorLevel.Info, _Model.NullOrEmptyStringMsg, true, true, true);
                return;
            }

            if (_Model == null)
            {
                return;
            }

            _Model.Search(txtSearch.Text);
        }

        private void SelectionItemChanged()
        {
            // Keeps the selected row visible even when the preview below is skipped.
            if (lvwResultList.SelectedItem != null)
            {
                lvwResultList.ScrollIntoView(lvwResultList.SelectedItem);
            }

            // Returns without reloading when nothing is selected, or when the selection is the
            // same object as the last previewed one or has the same FormName, TabPosition and
            // Variable, so re-selecting an equivalent row keeps the current preview.
            if (_Model == null || _Model.SelectedVariableItem == null || _PreSelectedVariable == _Model.SelectedVariableItem || (_PreSelectedVariable != null && _PreSelectedVariable.FormName == _Model.SelectedVariableItem.FormName && _PreSelectedVariable.TabPosition == _Model.SelectedVariableItem.TabPosition && _PreSelectedVariable.Variable == _Model.SelectedVariableItem.Variable))
            {
                return;
            }

            _PreSelectedVariable = _Model.SelectedVariableItem;
            // Go to is enabled again for each new selection; UpdateView disables it when the
            // selected tab is hidden.
            btnGoto.IsEnabled = true;
            // Result forms get only a message, and any earlier preview is given back to its form;
            // when no preview was shown yet there is nothing to give back.
            if (_Model.SelectedVariableItem.VariableLocation.Contains(ResultFormKey))
            {
                previewMsg.Text = PreViewResultFormMsg;
                if (!_IsFirstPreview)
                {
                    DisposeView();
                }

                return;
            }

            previewMsg.Text = PreViewLoadingMsg;
            // The cursor saved here is restored by UpdateViewFinished, which the preview paths
            // below call when they finish or fail.
            _PreCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            preViewProgress.Visibility = Visibility.Visible;
            // The first preview measures the still-empty grid; later ones first hand the previous
            // tab control back to its form.
            if (_IsFirstPreview)
            {
                PreparePreview();
                _IsFirstPreview = false;
            }
            else
            {
                DisposeView();
            }
            UpdatePreview();
        }

        private void lvwResultList_Click(object sender, RoutedEventArgs e)
        {
            SortListView(sender, e);
        }

        private void SortListView(object sender, RoutedEventArgs e)
        {
            if (!(sender is ListView))
            {
                return;
            }

            if (!(e.OriginalSource is GridViewColumnHeader))
            {
                return;
            }

            var columnClicked = (e.OriginalSource as GridViewColumnHeader).Column;
            if (columnClicked == null)
            {
                return;
            }

            // The sort key is the path of the column's DisplayMemberBinding, so a clickable column
            // needs such a binding.
            var propertyName = (columnClicked.DisplayMemberBinding as Binding).Path.Path;
            SortListView(sender as ListView, propertyName);
        }

        private void SortListView(ListView list, string propertyName)
        {
            var preCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            var currentSortDescriptions = list.Items.SortDescriptions;
            var direction = ListSortDirection.Ascending;
            // Clicking the column that is the sole current sort key flips its direction, and any
            // other click sorts ascending. For example, when the list is sorted ascending by a
            // column, clicking that column gives descending, and clicking a different column gives
            // ascending by that column.
            if (currentSortDescriptions.Count == 1)
            {
                if (currentSortDescriptions[0].PropertyName == propertyName)
                {
                    direction = (currentSortDescriptions[0].Direction == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
            }
            // Only one sort key is kept at a time.
            currentSortDescriptions.Clear();
            currentSortDescriptions.Add(new SortDescription(propertyName, direction));
            Mouse.OverrideCursor = preCursor;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Hands the borrowed tab control back and detaches from the form's tab event before
            // the dialog goes away; after Go to, highlights are kept because _IsGoto is set.
            DisposeView();
            _Model.PropertyChanged -= Model_PropertyChanged;
            _container.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<CheckPreviewEvent>().Unsubscribe(CheckPreview);
        }

        private void btnGoto_Click(object sender, RoutedEventArgs e)
        {
            if (_Model == null || _Model.SelectedVariableItem == null || string.IsNullOrEmpty(_Model.SelectedVariableItem.FormName))
            {
                return;
            }

            // Set before any view loads, so FormView_Loaded takes the highlight-and-navigate path.
            _IsGoto = true;
            // A result form has no preview, so its view is found in the region, or loaded and
            // handled later in FormView_Loaded. Other forms rely on the _FormViewModel set by
            // their preview.
            if (_Model.SelectedVariableItem.VariableLocation.Contains(ResultFormKey))
            {
                var formView = GetLoadedFormView();
                if (formView == null)
                {
                    LoadFormView(_Model.SelectedVariableItem.FormName, RegionNames.GetRegionNameByApp(_Model.App.Name));
                    return;
                }
                HighLightVariable(formView);
                ImplementGoto();
                return;
            }

            ImplementGoto();
        }

        private void ImplementGoto()
        {
            if (_Model.SelectedVariableItem.VariableLocation.Contains(PropertyDataFormKey))
            {
                var param = GetLoadPropertyViewParameter();
                if (param == null)
                {
                    return;
                }
            }
            else
            {
                var param = new LoadViewParameter { AppName = _Model.App.Name, FormNodeKey = _Model.SelectedVariableItem.FormName };
            }

            // The tab is switched only when the index lies within the form's tabs and differs from
            // the current one; closing then runs OnClosing, which returns the borrowed control.
            var tabIndex = _Model.SelectedVariableItem.TabPosition;
            if (_FormViewModel != null && _FormViewModel.SelectedTabIndex != tabIndex && tabIndex >= 0 && _FormViewModel.TabsInForm.Count > tabIndex)
            {
                _FormViewModel.SelectedTab = _FormViewModel.TabsInForm[tabIndex];
            }

            Close();
        }

        private void HighLightVariable(FormView formView)
        {
            if (formView == null)
            {
                return;
            }
            // Stored so that ImplementGoto can select the same tab afterwards.
            _FormViewModel = formView.DataContext as FormViewModelBase;
            var tabIndex = _Model.SelectedVariableItem.TabPosition;
            if (_FormViewModel == null || tabIndex < 0 || _FormViewModel.TabsInForm.Count <= tabIndex)
            {
                return;
            }
            _FormViewModel.SelectedTab = _FormViewModel.TabsInForm[tabIndex];
            // Excel sheet tabs are highlighted by cell through the variable's name; other tabs are
            // highlighted by matching controls.
            if (_FormViewModel.SelectedTab is ExcelSheet.ExcelSheet)
            {
                HighLightCells(_FormViewModel);
                return;
            }
            HighLightControls(_FormViewModel);
        }

        private void HighLightCells(FormViewModelBase formViewModel)
        {
            var tab = formViewModel.SelectedTab;
            if (!(tab is ExcelSheet.ExcelSheet))
            {
                return;
            }
            var selectedVarStr = GetSelectedVariableString();
            if (string.IsNullOrEmpty(selectedVarStr))
            {
                return;
            }
            HighLightControlHelper.HighLightCells(formViewModel, _Model.SelectedVariableItem.TabPosition, tab as ExcelSheet.ExcelSheet, selectedVarStr);
        }

        private void HighLightControls(FormViewModelBase formViewModel)
        {
            // The tab position is used unchecked here; both callers check it against TabsInForm
            // first.
            var tabVM = formViewModel.TabsInForm[_Model.SelectedVariableItem.TabPosition].TabViewModel;
            if (tabVM == null)
            {
                return;
            }
            var controlList = tabVM.GetEDRControlList();
            var selectedControls = GetSelectedControls(_Model.SelectedVariableItem.Variable, controlList);
            HighLightControlHelper.HighLightControls(formViewModel, _Model.SelectedVariableItem.TabPosition, selectedControls);
        }

        private List<Infrastructure.CommonViewModel.EDRControlViewModel> GetSelectedControls(object variable, List<BelneLia.EDR.Infrastructure.CommonViewModel.EDRControlViewModel> controls)
        {
            var ret = new List<Infrastructure.CommonViewModel.EDRControlViewModel>();
            // Scalars match controls by VariableName. Arrays match only grid controls whose
            // variables include the name, and a plain string matches either kind. Each control is
            // added at most once, since the inner loops break on the first hit; any other variable
            // type gives an empty list.
            if (variable is ATVInterfacesVB.IATVScalar)
            {
                var scalarVar = variable as ATVInterfacesVB.IATVScalar;
                foreach (var ctl in controls)
                {
                    if (ctl.VariableName == scalarVar.VName)
                    {
                        ret.Add(ctl);
                    }
                }
            }
            else if (variable is ATVInterfacesVB.IATVArray)
            {
                var arrayVar = variable as ATVInterfacesVB.IATVArray;
                foreach (var ctl in controls)
                {
                    if (!(ctl is Infrastructure.CommonViewModel.EDRBaseGridViewModel))
                    {
                        continue;
                    }
                    foreach (var arrayV in (ctl as Infrastructure.CommonViewModel.EDRBaseGridViewModel).GetVars())
                    {
                        if (arrayV.VName == arrayVar.VName)
                        {
                            ret.Add(ctl);
                            break;
                        }
                    }
                }
            }
            else if (variable is string)
            {
                var varStr = (string)variable;
                foreach (var ctl in controls)
                {
                    if (ctl is Infrastructure.CommonViewModel.EDRBaseGridViewModel)
                    {
                        foreach (var arrayV in (ctl as Infrastructure.CommonViewModel.EDRBaseGridViewModel).GetVars())
                        {
                            if (arrayV.VName == varStr)
                            {
                                ret.Add(ctl);
                                break;
                            }
                        }
                        continue;
                    }

                    if (ctl.VariableName == varStr)
                    {
                        ret.Add(ctl);
                    }
                }
            }
            return ret;
        }

        private string GetSelectedVariableString()
        {
            // Returns the name of a scalar or array variable, the string itself for string
            // variables, and null for any other type or when nothing is selected.
            if (_Model == null || _Model.SelectedVariableItem == null || _Model.SelectedVariableItem.Variable == null)
            {
                return null;
            }
            string retStr = null;
            if (_Model.SelectedVariableItem.Variable is ATVInterfacesVB.IATVScalar)
            {
                retStr = (_Model.SelectedVariableItem.Variable as ATVInterfacesVB.IATVScalar).VName;
            }
            else if (_Model.SelectedVariableItem.Variable is ATVInterfacesVB.IATVArray)
            {
                retStr = (_Model.SelectedVariableItem.Variable as ATVInterfacesVB.IATVArray).VName;
            }
            else if (_Model.SelectedVariableItem.Variable is string)
            {
                retStr = _Model.SelectedVariableItem.Variable as string;
            }
            return retStr;
        }

        private LoadPropertyViewParameter GetLoadPropertyViewParameter()
        {
            // Null unless the location names property data and either composition or properties; a
            // location containing both is treated as composition, since that check comes first.
            if (!_Model.SelectedVariableItem.VariableLocation.Contains(PropertyDataFormKey))
            {
                return null;
            }

            PropertyViewTypes proViewType;
            if (_Model.SelectedVariableItem.VariableLocation.Contains(CompositionFormKey))
            {
                proViewType = PropertyViewTypes.Composition;
            }
            else if (_Model.SelectedVariableItem.VariableLocation.Contains(PropertyFormKey))
            {
                proViewType = PropertyViewTypes.Properties;
            }
            else
            {
                return null;
            }
            return new LoadPropertyViewParameter { AppName = _Model.App.Name, StreamNumber = DefaultStream, ViewType = proViewType };
        }

        private FormView GetLoadedFormView()
        {
            // Looks the form up by FormName in the region named after the app; null when the
            // region yields no FormView under that key.
            var formKey = _Model.SelectedVariableItem.FormName;
            var regionKey = RegionNames.GetRegionNameByApp(_Model.App.Name);
            if (_Model.RegionManager.Regions[regionKey] == null)
            {
                return null;
            }

            return _Model.RegionManager.Regions[regionKey].GetView(formKey) as FormView;
        }

        private void LoadFormView(string formKey, string regionKey)
        {
            if (string.IsNullOrEmpty(formKey) || string.IsNullOrEmpty(regionKey))
            {
                return;
            }
            var viewParameter = new LoadViewParameter { AppName = _Model.App.Name, FormNodeKey = formKey, ViewKey = regionKey };
            var formView = _Model.RegionManager.Regions[regionKey].GetView(formKey) as FormView;
            if (formView == null)
            {
                // Nothing will call FormView_Loaded: the preview or the Go to ends here.
                _IsGoto = false;
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }

            // The view is put into the grid only so that it gets loaded; FormView_Loaded removes
            // it again and carries on with the preview or with Go to.
            grdPreview.Children.Add(formView);
            formView.Loaded += FormView_Loaded;
        }

        private void FormView_Loaded(object sender, RoutedEventArgs e)
        {
            var formView = sender as FormView;
            if (formView == null)
            {
                return;
            }
            // One-shot handler, unhooked at once so that a later load of the same view does not
            // rerun the preview or Go to.
            formView.Loaded -= FormView_Loaded;
            // Removes the view that was added only to make it load.
            grdPreview.Children.Clear();
            if (!_IsGoto)
            {
                UpdateView(formView);
            }
            else
            {
                HighLightVariable(formView);
                ImplementGoto();
            }
        }

        private void CheckPreview(string formNodeKey)
        {
            // Acts only while the previewed tab is the form's selected tab and no Go to is
            // running.
            if (_Model == null || _Model.SelectedVariableItem == null || _FormViewModel == null ||
                _FormViewModel.SelectedTabIndex != _Model.SelectedVariableItem.TabPosition || _IsGoto)
            {
                return;
            }
            // While the views alternate, any form check pulls the real control back into the
            // preview.
            if (_IsAlternatingViews)
            {
                GetTabViewBack();
                return;
            }
            // When the key is the selected form, or a property form key naming "Stream", the
            // default stream number and the same kind as the selection, SetTabViewBack returns the
            // real control to the form and shows the mirror in the preview.
            if (formNodeKey == _Model.SelectedVariableItem.FormName)
            {
                SetTabViewBack();
            }
            else if (formNodeKey.Contains("Stream") && formNodeKey.Contains(DefaultStream.ToString()) && 
                (formNodeKey.Contains(CompositionFormKey) || formNodeKey.Contains(PropertyFormKey)))
            {
                var param = GetLoadPropertyViewParameter();
                if (param != null && ((formNodeKey.Contains(CompositionFormKey) && param.ViewType == PropertyViewTypes.Composition) || (formNodeKey.Contains(PropertyFormKey) && param.ViewType == PropertyViewTypes.Properties)))
                {
                    SetTabViewBack();
                }
            }
        }

        private void PreparePreview()
        {
            // Guard so the size is measured only once, before the first view is added.
            if (!_IsFirstPreview)
            {
                return;
            }
            _GrdActualSize = new Size(grdPreview.ActualWidth, grdPreview.ActualHeight);
        }

        private void UpdatePreview()
        {
            if (_Model == null || _Model.SelectedVariableItem == null || string.IsNullOrEmpty(_Model.SelectedVariableItem.FormName))
            {
                return;
            }
            // Property-data locations go through the default stream's property view; all others go
            // through the form in the app's region.
            if (_Model.SelectedVariableItem.VariableLocation.Contains(PropertyDataFormKey))
            {
                UpdatePreviewWithPropertyFormView();
            }
            else
            {
                UpdatePreviewWithFormView();
            }
        }

        private void UpdatePreviewWithFormView()
        {
            var formView = GetLoadedFormView();
            // When the form is not found, LoadFormView either ends the preview as failed or
            // continues it in FormView_Loaded.
            if (formView == null)
            {
                var formKey = _Model.SelectedVariableItem.FormName;
                var regionKey = RegionNames.GetRegionNameByApp(_Model.App.Name);
                LoadFormView(formKey, regionKey);
                return;
            }
            UpdateView(formView);
        }

        private void UpdatePreviewWithPropertyFormView()
        {
            var loadPropertyViewParam = GetLoadPropertyViewParameter();
            if (loadPropertyViewParam == null)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }

            // Built from the property load parameter. Its View and IsLoaded decide whether to
            // preview now or after the view loads.
            var param = new GetPropertyViewParameter { AppName = loadPropertyViewParam.AppName, ViewType = loadPropertyViewParam.ViewType, StreamNumber = loadPropertyViewParam.StreamNumber };
            var formView = param.View;
            if (formView == null)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }
            if (param.IsLoaded)
            {
                UpdateView(formView);
            }
            else
            {
                grdPreview.Children.Add(formView);
                formView.Loaded += FormView_Loaded;
            }
        }

        private void UpdateView(FormView formView)
        {
            // The tab position must index both the TabControl items and the view model's
            // TabsInForm; out of range ends as failed.
            if (formView == null || _Model.SelectedVariableItem.TabPosition < 0 || (formView.Content as TabControl).Items.Count <= _Model.SelectedVariableItem.TabPosition)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }

            var formViewModel = formView.DataContext as FormViewModelBase;
            if (formViewModel == null || formViewModel.TabsInForm == null || formViewModel.TabsInForm.Count <= _Model.SelectedVariableItem.TabPosition)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }

            // A hidden tab gives nothing to preview and nothing to go to.
            if (formViewModel.TabsInForm[_Model.SelectedVariableItem.TabPosition].TabVisibility != Visibility.Visible)
            {
                UpdateViewFinished(PreViewTabHideMsg);
                btnGoto.IsEnabled = false;
                return;
            }

            var tabView = (formView.Content as TabControl).Items[_Model.SelectedVariableItem.TabPosition] as Tab;
            if (tabView == null || tabView.TabContent == null)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }
            _TabView = tabView.TabContent;
            // The tab content normally sits in a TearOffItemsControl; TabContentWithTearOff is the
            // fallback parent.
            _TabViewParent = _TabView.Parent as Infrastructure.Controls.TearOffItemsControl;
            if (_TabViewParent == null)
            {
                _TabViewParent = tabView.TabContentWithTearOff;
            }
            if (_TabViewParent == null)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }
            // Clearing the parent's items detaches the control so that it can be added to the
            // grid.
            _TabViewParent.Items.Clear();

            SetScale();

            //It's possible that the parent control is put in another canvas.
            try
            {
                grdPreview.Children.Add(_TabView);
            }
            catch (InvalidOperationException)
            {
                UpdateViewFinished(PreViewFailedMsg);
                return;
            }
            UpdateViewFinished(PreViewLoadedMsg);

            // Highlighting and tab-change tracking start only after a successful preview;
            // DisposeView undoes both.
            _FormViewModel = formView.DataContext as FormViewModelBase;
            HighLightControls(_FormViewModel);
            _FormViewModel.OnSelectedTabItemChanging += FormViewModel_OnSelectedTabItemChanging;
            
            // If the previewed form is the region's first active view and already shows this tab,
            // taking its control would leave the tab empty. The mirror therefore stands in the
            // form's tab, and the swapping begins.
            var activeFormView = _Model.RegionManager.Regions[RegionNames.GetRegionNameByApp(_Model.App.Name)].ActiveViews.ElementAt(0) as FormView;
            if (activeFormView != null && activeFormView == formView && _FormViewModel.SelectedTabIndex == _Model.SelectedVariableItem.TabPosition)
            {
                UpdateDummyView();
                _TabViewParent.Items.Add(_DummyView);
                StartAlternateViews();
            }
        }

        private void UpdateViewFinished(string msg)
        {
            previewMsg.Text = msg;
            // Restores the cursor saved before loading, but uses the arrow when the saved cursor
            // was itself the wait cursor, so that finishing does not leave the wait cursor on.
            Mouse.OverrideCursor = _PreCursor == Cursors.Wait ? Cursors.Arrow : _PreCursor;
            preViewProgress.Visibility = Visibility.Collapsed;
        }

        private void FormViewModel_OnSelectedTabItemChanging(int oldTabIndex, int newTabIndex, Tab newTab)
        {
            if (_Model == null || _Model.SelectedVariableItem == null)
            {
                return;
            }

            // Switching to the previewed tab while the preview holds the real control hands the
            // control back to the form. In every other case where the preview lacks the real
            // control, the preview takes it back.
            if (newTabIndex == _Model.SelectedVariableItem.TabPosition && grdPreview.Children.Contains(_TabView))
            {
                SetTabViewBack();
            }
            else if (!grdPreview.Children.Contains(_TabView))
            {
                GetTabViewBack();
            }
        }

        private void SetTabViewBack()
        {
            // The preview is emptied before the real control returns to its form; the mirror then
            // shows in the preview and the mouse swapping starts.
            grdPreview.Children.Clear();
            if (_TabView != null || _TabViewParent != null)
            {
                _TabViewParent.Items.Add(_TabView);
            }

            UpdateDummyView();
            grdPreview.Children.Add(_DummyView);
            StartAlternateViews();
        }

        private void GetTabViewBack()
        {
            // Nothing to do when there is no borrowed control or when the preview already holds
            // it.
            if (_TabView == null || _TabViewParent == null || grdPreview.Children.Contains(_TabView))
            {
                return;
            }

            _TabViewParent.Items.Remove(_TabView);
            grdPreview.Children.Clear();
            grdPreview.Children.Add(_TabView);
            // Clearing the grid also removes the mirror from the preview, and the swapping stops.
            EndAlternateViews();
        }

        private void SetScale()
        {
            // Fits the tab's desired size into the grid size measured on the first preview. With a
            // 400×300 grid and an 800×400 tab the ratios are 0.5 and 0.75, so 0.5 becomes the
            // search scale; ratios of 1 or more leave the scale unchanged. The slider minimum
            // drops to the ratio when that is below ScaleManager.MinScale.
            var ratio = Math.Min(_GrdActualSize.Width / _TabView.DesiredSize.Width, _GrdActualSize.Height / _TabView.DesiredSize.Height);
            if (ratio < 1 && ratio > 0)
            {
                ScaleManager.Instance.SearchVarScale = ratio;
            }

            sldScale.Minimum = Math.Min(ratio, ScaleManager.MinScale);
        }

        private void DisposeView()
        {
            if (grdPreview.Children.Count > 0)
            {
                grdPreview.Children.Clear();
            }

            // A borrowed control whose Parent is null after the grid is cleared goes back as the
            // only item of its form parent, which also drops any mirror left there, and the
            // references are released. When the control already sits in its parent, the mirror was
            // in the grid and nothing more is needed.
            if (_TabViewParent != null && _TabView.Parent == null)
            {
                _TabViewParent.Items.Clear();
                _TabViewParent.Items.Add(_TabView);
                _TabView = null;
                _TabViewParent = null;
            }

            if (_FormViewModel != null)
            {
                _FormViewModel.OnSelectedTabItemChanging -= FormViewModel_OnSelectedTabItemChanging;
                _FormViewModel = null;
            }

            // After Go to, highlights stay so that the main window shows them.
            if (!_IsGoto)
            {
                HighLightControlHelper.ClearHighLight();
            }

            EndAlternateViews();
        }

        private void InitDummyView()
        {
            if (_DummyView != null)
            {
                return;
            }
            // Built once and reused: a canvas painted by a VisualBrush, so it shows a live picture
            // of the tab control wherever it is placed.
            _DummyView = new UserControl();
            _DummyViewBrush = new VisualBrush();
            _DummyViewBrush.TileMode = TileMode.None;
            _DummyViewBrush.Stretch = Stretch.Uniform;
            _DummyViewCanvas = new Canvas();
            _DummyViewCanvas.Background = _DummyViewBrush;
            _DummyView.Content = _DummyViewCanvas;
            _DummyView.HorizontalAlignment = HorizontalAlignment.Left;
            _DummyView.VerticalAlignment = VerticalAlignment.Top;
        }

        private void UpdateDummyView()
        {
            // A tab control with no background gets a transparent one, so that the brush takes in
            // its whole area rather than only its drawn content.
            if (_TabView.Background == null)
            {
                _TabView.Background = Brushes.Transparent;
            }
            if (_DummyView == null)
            {
                InitDummyView();
            }
            // Bindings make the mirror follow the tab control's actual size, so the picture
            // matches the control.
            _DummyViewBrush.Visual = _TabView;
            var binding = new Binding();
            binding.Source = _TabView;
            binding.Path = new PropertyPath("ActualWidth");
            _DummyView.SetBinding(WidthProperty, binding);
            binding = new Binding();
            binding.Source = _TabView;
            binding.Path = new PropertyPath("ActualHeight");
            _DummyView.SetBinding(HeightProperty, binding);
        }

        private void AlternateViews()
        {
            if (grdPreview == null || _DummyView == null || _TabView == null || _DummyView.Parent == null || _TabView.Parent == null)
            {
                return;
            }
            UserControl firstView, latterView;
            // Whichever of the two views is in the grid moves into the form's items control in
            // place of the other, and the other moves into the grid. RemoveAt(0) relies on the
            // parent's first item being the view that is being replaced.
            if (grdPreview.Children.Contains(_TabView) && _DummyView.Parent is Infrastructure.Controls.TearOffItemsControl)
            {
                firstView = _TabView;
                latterView = _DummyView;
            }
            else if (grdPreview.Children.Contains(_DummyView) && _TabView.Parent is Infrastructure.Controls.TearOffItemsControl)
            {
                firstView = _DummyView;
                latterView = _TabView;
            }
            else
            {
                return;
            }

            grdPreview.Children.Remove(firstView);
            ItemsControl targetItemsControl = latterView.Parent as Infrastructure.Controls.TearOffItemsControl;
            targetItemsControl.Items.RemoveAt(0);
            targetItemsControl.Items.Add(firstView);
            grdPreview.Children.Add(latterView);
        }

        private void StartAlternateViews()
        {
            // With the mouse over the dialog, the real control comes into the preview; leaving the
            // dialog returns it to the form.
            MouseEnter += Window_MouseEnter;
            MouseLeave += Window_MouseLeave;
            _IsAlternatingViews = true;
        }

        private void EndAlternateViews()
        {
            MouseEnter -= Window_MouseEnter;
            MouseLeave -= Window_MouseLeave;
            _IsAlternatingViews = false;
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            // Swaps only when the mirror is in the preview, so the real control comes into the
            // dialog under the mouse.
            if (grdPreview.Children.Contains(_DummyView))
            {
                AlternateViews();
            }
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // Swaps back on leaving, so the form in the main window shows the real control again.
            if (grdPreview.Children.Contains(_TabView))
            {
                AlternateViews();
            }
        }
    }
}
