/*
 * Opens the program's modal utility windows. Each method builds a view model over the data it
 * needs and sets it as a window's DataContext, with the main window as owner. It then shows the
 * window modally and, for searches, returns a result. Only LaunchShowDialoguetoSelectApps marshals
 * onto the UI dispatcher; the rest create windows and read Application.Current.MainWindow
 * directly, so they must be called on the UI thread.
 */
using BelneLia.EDR.Components.UtilityForms.CustRecap;
using BelneLia.EDR.Components.UtilityForms.DialogueSelectApps;
using BelneLia.EDR.Components.UtilityForms.ProgramSettings;
using BelneLia.EDR.Components.UtilityForms.SearchChemDB;
using BelneLia.EDR.Components.UtilityForms.SearchCOMThermoDB;
using BelneLia.EDR.Components.UtilityForms.SearchEnhancements;
using BelneLia.EDR.Components.UtilityForms.SearchLowFinTubes;
using BelneLia.EDR.Components.UtilityForms.SearchMatDB;
using BelneLia.EDR.Components.UtilityForms.SearchPlateDB;
using BelneLia.EDR.Components.UtilityForms.UnitsMaintenance;
using BelneLia.EDR.Infrastructure;
using ATVInterfacesVB;
using System.Collections.Generic;
using System.Windows;
using Unity;
using FrmSearchCompDB_Base = BelneLia.EDR.Components.UtilityForms.SearchCompDBBase.FrmSearchCompDB;
using CompoundList = BelneLia.EDR.Components.UtilityForms.SearchChemDB.ChemDB;
using COMCompoundList = BelneLia.EDR.Components.UtilityForms.SearchCOMThermoDB.COMThermoDB;
using BelneLia.EDR.Components.UtilityForms.FreqUseChemDB;
using FreqUseChemData_Base = BelneLia.EDR.Components.UtilityForms.FreqUseChemDB.FreqChemDB;
using FreqUseMatData_Base = BelneLia.EDR.Components.UtilityForms.FreqUseMatDB.FreqUseMatData;
using FreqUseMatDB_Base = BelneLia.EDR.Components.UtilityForms.FreqUseMatDB;
using BelneLia.EDR.Components.UtilityForms.FreqUseMatDB;
using BelneLia.EDR.Components.UtilityForms.SearchCompDBBase;

namespace BelneLia.EDR.Components.UtilityForms
{
    public class UtitlityLauncher
    {
        /// <summary>
        /// ShowDialog returns a nullable bool; only true yields the view model's result, while
        /// false or null yields null.
        /// </summary>
        public SearchLowFinTubesResult LaunchSearchLowFinTubes(IATVService service)
        {
            var viewModel = new SearchLowFinTubesViewModel(new LowFinTubes(service));
            var p = new FrmSearchLowFinTubes() {DataContext = viewModel, Owner = Application.Current.MainWindow};
            var r = p.ShowDialog();
            if (r != null && r.Value)
            {
                return viewModel.GetResult();
            }

            return null;
        }

        /// <summary>
        /// On any outcome but true, the view model restores the enhancement grid before null is
        /// returned.
        /// </summary>
        public SearchEnhancementsResult LaunchSearchEnhancement(ExchangerSide side, int selectedShellInternalId, int selectedTubeInternalId, FormTabViewModelBase tabViewModel)
        {
            var viewModel = new SearchEnhancementsViewModel(new Enhancements(tabViewModel.App.ATVService as IATVService), side, selectedShellInternalId, selectedTubeInternalId, tabViewModel);
            var p = new FrmSearchEnhancements { DataContext = viewModel, Owner = Application.Current.MainWindow };
            var r = p.ShowDialog();
            if (r != null && r.Value )
            {
                return viewModel.GetResult();
            }
            viewModel.RestoreEnhancementDataGrid();
            return null;
        }
        /// <summary>
        /// Returns false only when COMThermoDB's type initializer fails; once the window has
        /// opened, the result is true however it is closed.
        /// </summary>
        public bool LaunchSearchCOMThermoDB(IATVApp app, List<string> symbols, bool isHS)
        {
            COMThermoDB comThermoDbObj;
            try
            {
                // Needed for cases when you dont have a COM thermo DB connection
                comThermoDbObj = new COMThermoDB(app, symbols, isHS);
            }
            catch (System.TypeInitializationException)
            {
                return false;
            }
          
            var viewModel = new SearchCOMThermoDBViewModel(comThermoDbObj);
            // Uses the shared component-search window, as LaunchSearchChemDB and
            // LaunchFreqUseChemDB do, each with a different view model.
            var p = new FrmSearchCompDB_Base { DataContext = viewModel, Owner = Application.Current.MainWindow };
            p.ShowDialog();
            return true;
        }

        /// <summary>
        /// Always returns true; count is the number of compounds selected in the view model when
        /// the window closes, whichever button closed it.
        /// </summary>
        public bool LaunchSearchChemDB(IATVApp app, short stream, List<string> symbols, out int count)
        {
            var viewModel = new SearchChemDBViewModel(new CompoundList(app, stream, symbols));
            var p = new FrmSearchCompDB_Base {DataContext = viewModel, Owner = Application.Current.MainWindow};
            p.ShowDialog();
            count = viewModel.SelectedCompList.Count;
            return true;
        }
        public void LaunchFreqUseChemDB(IATVApp app)
        {
            var viewModel = new FreqUseChemDBViewModel(new FreqUseChemData_Base(app));
            var p = new FrmSearchCompDB_Base { DataContext = viewModel, Owner = Application.Current.MainWindow }; 
            p.ShowDialog();
        }

        /// <summary>
        /// The result comes from the view's OkClicked flag, not from ShowDialog; the recap view
        /// model works on the app's "RecapVariables" array.
        /// </summary>
        public bool LaunchCustRecap(IATVApp app)
        {
            var recapViewModel = new CustRecapViewModel(app, app.Arrays["RecapVariables"]);
            var FrmCustRecapViewInstance = new CustRecapView(){DataContext = recapViewModel, Owner = Application.Current.MainWindow};
            FrmCustRecapViewInstance.ShowDialog();
            return FrmCustRecapViewInstance.OkClicked;       
        }

        /// <summary>
        /// This overload passes no descriptions; the next one adds colDesc.
        /// </summary>
        public void LaunchSearchMatDB(IATVApp pApp, List<IATVScalar> colVar)
        {
            var viewModel = new SearchMatDBViewModel(pApp, colVar);
            var p = new FrmSearchMatDB { DataContext = viewModel, Owner = Application.Current.MainWindow };
            p.ShowDialog();
        }

        public void LaunchSearchMatDB(IATVApp pApp, List<IATVScalar> colVar, List<string> colDesc)
        {
            var viewModel = new SearchMatDBViewModel(pApp, colVar, colDesc);
            var p = new FrmSearchMatDB { DataContext = viewModel, Owner = Application.Current.MainWindow };
            p.ShowDialog();
        }

        public void LaunchFreqUseMatData(IATVApp pApp)
        {
            // Unlike the chemical list, the material list has its own window, FrmFreqUseMatDB, and
            // the view model also receives pApp directly.
            var viewModel = new FreqUseMatDBViewModel(new FreqUseMatDB_Base.FreqUseMatData(pApp), pApp);
            var p = new FrmFreqUseMatDB { DataContext = viewModel, Owner = Application.Current.MainWindow };
            p.ShowDialog();
        }

        /// <summary>
        /// Follows the same pattern as the low-fin tube search, but reads the Result property.
        /// </summary>
        public SearchPlateDBResult LaunchSearchPlateDB(IATVApp app)
        {
            var viewModel = new SearchPlateDBViewModel(new PlateDB(app));
            var p = new FrmSearchPlateDB { DataContext = viewModel, Owner = Application.Current.MainWindow };
            var r = p.ShowDialog();
            if (r != null && r.Value)
            {
                return viewModel.Result;
            }

            return null;
        }

        public void LaunchProgramSettings(IATVService service)
        {
            var viewModel = new ProgSettingsViewModel(service);
            var p = new FrmProgSettings { DataContext = viewModel, Owner = Application.Current.MainWindow };
            p.ShowDialog();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the delegate on the UI thread at Normal priority and blocks the
        /// caller until it finishes, which here means until the dialog closes.
        /// </summary>
        public void LaunchShowDialoguetoSelectApps(IATVService service, IUnityContainer container)
        {
            // The System.Action cast selects the Invoke overload that takes a priority and a
            // delegate.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                var viewModel = new DialogueSelectAppsViewModel(service);

                var p = new FrmDialogueSelectApps(service, container) { DataContext = viewModel, Owner = Application.Current.MainWindow };
                p.ShowDialog();
            }));           
        }

        /// <summary>
        /// The container goes to both the view model and the window; nothing is returned.
        /// </summary>
        public void LaunchUnitsMaintenance(IATVService service, IUnityContainer container)
        {
            var viewModel = new frmCustUOMViewModel(service, container);

            var p = new frmCustUOM(container) { DataContext = viewModel, Owner = Application.Current.MainWindow };
            p.ShowDialog();
        }
    }
}
