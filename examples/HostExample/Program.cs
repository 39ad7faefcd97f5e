// The host's part, in short: it fills the stand-in object model, points the stand-ins at a program folder and
// opens each dialog of the library from a button of its main window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ATVInterfaces;
using ATVInterfacesVB;
using BelneLia.EDR.Components.Configuration;
using BelneLia.EDR.Components.UtilityForms;
using BelneLia.EDR.Components.UtilityForms.SearchEnhancements;
using BelneLia.EDR.Infrastructure;
using DatabaseManager;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace HostExample
{
    public static class Program
    {
        /// <summary>
        /// WPF requires its windows and Application to be created on a single-threaded apartment
        /// thread, so without this attribute the UI objects below throw InvalidOperationException.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // The program folder: its DAT\MDF holds the databank files, made with Databank.sql of the DatabaseManager
            // stand-in; settings and customised databanks go beside them.
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            // If no argument is given, the folder is the current directory, and the databank path
            // becomes that folder followed by DAT, MDF and Databank.MDF.
            DatabaseHelper2.DefaultDatabasePath = Path.Combine(folder, "DAT", "MDF", "Databank.MDF");
            ConfigHelper.SettingsFolder = Path.Combine(folder, "Settings");
            // Directory.CreateDirectory makes the Custom folder if it is missing and returns it
            // either way. Because this folder is never empty, FreqChemDB.SaveChanges writes the
            // frequent-use table here, not in the shipped databank.
            ConfigHelper.GetConfigHeper().SettingsSection.Settings.CustomizedDatabaseFolder = Directory.CreateDirectory(Path.Combine(folder, "Custom")).FullName;

            var service = new ATVService(folder);
            service.LoadNewApp("UTILITIES", 0, 0);
            // Apps holds IATVApp, so the cast is needed to reach AddArray and AddScalar.
            var app = (ATVApp)service.Apps["UTILITIES"];
            // The order matters: COMThermoDB treats the first array as component names and the
            // second as IDs, so that dialog writes IDs into CompComposition.
            var symbols = new List<string> { "CompName", "CompComposition", "CompFamily", "CompSource" };
            // Each array starts empty and must exist before a dialog opens, because COMThermoDB
            // looks up every symbol in app.Arrays.
            symbols.ForEach(name => app.AddArray(name));
            app.AddArray("RecapVariables");
            foreach (string name in new[] { "SearchOption", "MatType", "MatClass", "MatDatabase", "MatName" })
            {
                app.AddScalar(name, "");
            }

            // Only the dialogs that are handed the container resolve the event aggregator and the
            // service from it.
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IATVService>(service);
            var tab = new FormTabViewModelBase(app);
            // The form wraps a single tab over the same app, and the variable explorer and the
            // search-variable region are built on it.
            var form = new FormViewModelBase(new[] { tab });
            var launcher = new UtitlityLauncher();
            // Each lambda runs only when its button is clicked, so every click opens a fresh
            // dialog. The chemical databank's out count is discarded.
            var dialogs = new Dictionary<string, Action>
            {
                ["Low-fin tubes"] = () => launcher.LaunchSearchLowFinTubes(service),
                ["Enhanced surfaces"] = () => launcher.LaunchSearchEnhancement(ExchangerSide.Shell, 0, 0, tab),
                ["COM thermo databank"] = () => launcher.LaunchSearchCOMThermoDB(app, symbols, true),
                ["Chemical databank"] = () => launcher.LaunchSearchChemDB(app, 1, symbols, out int count),
                ["Frequently used chemicals"] = () => launcher.LaunchFreqUseChemDB(app),
                ["Recap variables"] = () => launcher.LaunchCustRecap(app),
                ["Material databank"] = () => launcher.LaunchSearchMatDB(app, new List<IATVScalar> { app.Scalars["MatName"] }),
                ["Frequently used materials"] = () => launcher.LaunchFreqUseMatData(app),
                ["Plate databank"] = () => launcher.LaunchSearchPlateDB(app),
                ["Program settings"] = () => launcher.LaunchProgramSettings(service),
                ["Applications to open"] = () => launcher.LaunchShowDialoguetoSelectApps(service, container),
                ["Units of measure"] = () => launcher.LaunchUnitsMaintenance(service, container),
                ["Variable explorer"] = () => VarExplorerLauncher.GetVarExplorerLauncher().Launch(app, form, "Form"),
                ["Search variables"] = () => SearchVariableLauncher.GetSearchVariableLauncher().Launch(container, app, new RegionManager("Form", new FormView { DataContext = form })),
            };

            var application = new Application();
            var panel = new WrapPanel();
            foreach (var dialog in dialogs)
            {
                var button = new Button { Content = dialog.Key, Margin = new Thickness(4) };
                // Since C# 5 the foreach variable is new on each pass, so each button's handler
                // invokes its own dialog.
                button.Click += (sender, e) => dialog.Value();
                panel.Children.Add(button);
            }

            var window = new Window { Title = "Host example", Content = panel, Width = 640, Height = 240 };
            // The two launchers are obtained through their Get methods, and both are given the
            // main window before Run shows it.
            VarExplorerLauncher.GetVarExplorerLauncher().Parent = window;
            SearchVariableLauncher.GetSearchVariableLauncher().Parent = window;
            // Run shows the window and blocks until it closes.
            application.Run(window);
        }
    }

    /// <summary>The host's regions, in short: one region that holds the form view of the example's form.</summary>
    internal class RegionManager : IRegionManager, IRegionCollection, IRegion
    {
        private readonly Dictionary<string, object> _views = new Dictionary<string, object>();

        public RegionManager(string formName, object formView)
        {
            _views[formName] = formView;
        }

        /// <summary>
        /// The manager is also its own region collection and its single region.
        /// </summary>
        public IRegionCollection Regions => this;

        /// <summary>
        /// The region name is ignored, so every name gives this same region.
        /// </summary>
        public IRegion this[string regionName] => this;

        /// <summary>
        /// An unknown view name returns null.
        /// </summary>
        public object GetView(string viewName) => _views.TryGetValue(viewName, out object view) ? view : null;

        public IEnumerable<object> ActiveViews => _views.Values;
    }
}
