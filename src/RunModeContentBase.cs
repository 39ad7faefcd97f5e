/*
 * Abstract ribbon content for choosing a run mode: it is itself the list of radio buttons, paired
 * with the run-mode combo view model in _ProgMode, and subclasses build both and supply the
 * handlers. Initialize runs from the constructor, and Clean reverses it. OpenChangeRunModeDialog
 * carries out a requested mode change, possibly asking the user first, then sets the combo
 * selection and re-checks the app's data. When a button is ticked to match the combo, the subclass
 * handlers are removed first and AddEvents restores them.
 */
using System.Collections.Generic;
using System.Windows;
using BelneLia.EDR.Components.UtilityForms.SearchCOMThermoDB;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.CommonViewModel;
using BelneLia.EDR.Infrastructure.Events;
using BelneLia.EDR.Infrastructure.Helper;
using BelneLia.EDR.Infrastructure.Interfaces;
using BelneLia.EDR.Resources.Localization;
using BelneLia.Visualisation.Controls.Support.Commands;
using BelneLia.Visualisation.CommonShell;
using ATVInterfacesVB;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Events;
using Unity;

namespace BelneLia.EDR.Components.UtilityForms
{
    /// <summary>
    /// Base class for run mode related ribbon
    /// Used to handle custom operation based on app data
    /// </summary>
    public abstract class RunModeContentBase : List<RadioButtonTool>, IRunModeContent
    {
        #region Fields
        protected string _appName = string.Empty;

        protected bool _blockHandler;
        protected Dictionary<int, RadioButtonTool> _buttons = new Dictionary<int, RadioButtonTool>();
        protected Dictionary<string, string> _dialogTextDictionary = new Dictionary<string, string>();
        protected IUnityContainer _container;
        protected bool _designModeActive;
        protected RunModeEDRComboBoxViewModel _ProgMode;
        protected IATVService _service;
        #endregion

        #region Constructor

        /// <summary>
        /// Because Initialize runs here, subclass overrides execute before the subclass constructor
        /// body, so they cannot depend on fields that body assigns.
        /// </summary>
        public RunModeContentBase(IATVService service, IUnityContainer container)
        {
            Initialized = false;
            _service = service;
            _container = container;
            Initialize();
        }
        #endregion

        #region IRunModeContent
        public EDRComboBoxViewModel ProgMode
        {
            get { return _ProgMode; }
        }

        public bool Initialized { get; private set; } = false;

        protected abstract void InitializeProgMode();

        protected abstract void InitializeButtons();

        protected abstract bool ProgModeChanged(ImageComboBoxItem item);

        protected abstract void AddEvents();

        protected abstract void RemoveEvents();

        public virtual void Initialize()
        {
            
            InitializeProgMode();

            InitializeButtons();

            _container.Resolve<IEventAggregator>().GetEvent<RecapLoadedEvent>().Subscribe(RecapLoaded);
            
            Initialized = true;
        }

        public RadioButtonTool[] Items
        {
            get { return ToArray(); }
        }

        public int Count()
        {
            return base.Count;
        }

        /// <summary>
        /// Returns at once unless initialized; afterwards _ProgMode is null, so Initialize must run
        /// again before OpenChangeRunModeDialog or SynchronizeWithComboBox is called.
        /// </summary>
        public virtual void Clean()
        {
            if (!Initialized)
            {
                return;
            }

            _buttons.Clear();
            _dialogTextDictionary.Clear();
            _ProgMode = null;

            _container.Resolve<IEventAggregator>().GetEvent<RecapLoadedEvent>().Unsubscribe(RecapLoaded);
            Clear();

            Initialized = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// source indexes _ProgMode.SourceCollection and mode is the dialog text. If toDesign is
        /// null, design mode can ask about updating; true lets new mode ask about configuring;
        /// false skips both questions.
        /// </summary>
        protected void OpenChangeRunModeDialog(int source, string mode, bool? toDesign = null)
        {
            // Requests arriving while _blockHandler is set or the service is updating or
            // transferring apps are dropped, and the selection is left as it was.
            if (_blockHandler || _service.AppUpdating || _service.AppTransferring)
                return;

            #region Case 1: Connected to simulators
            // When connected to a simulator, no matter current is new rating or update, just update the case
            if (_service.GetAppByName(ApplicationNames.CurrentAppName).IsConnectedToSimulators &&
                ApplicationNames.CurrentAppName != "PlateFin")
            {
                // Connected to simulators, unless the current app is PlateFin: the selection is
                // left unchanged and the app named by _appName re-checks its data.
                _service.GetAppByName(_appName).CheckData(false);
                RefreshFormEnabledStatus();
                return;
            }
            #endregion

            #region Case 2: Current is in update mode, change the content to the related update mode

            // The update dialog appears only when design mode is active, toDesign is null and
            // UpdateGeometry can execute, which needs more than one app and results in this app.
            if (_designModeActive && UpdateGeometryCommand.CanExecute(_appName) && toDesign == null)
            {
                var result = new ChangeRunModeDialog(mode, true);
                // None means the window closed without a choice: the buttons are reset to the
                // unchanged combo selection and nothing else happens. Current runs the geometry
                // update first, and New goes straight to the selection change.
                switch (result.Setting)
                {
                    case ChangeRunModeDialog.RunModeSetting.None:
                        SynchronizeWithComboBox();
                        AddEvents();

                        RefreshFormEnabledStatus();
                        return;
                    case ChangeRunModeDialog.RunModeSetting.Current:
                        UpdateGeometryCommand.Execute(null);
                        break;
                }
            }
            #endregion

            #region Case 3: Current is in new mode, change the content to the related configure mode

            else if (!_designModeActive)
            {
                // In new mode the dialog appears only on an explicit request for design; Current
                // and New both continue.
                if (toDesign == true)
                {
                    var result = new ChangeRunModeDialog(mode, false);
                    switch (result.Setting)
                    {
                        case ChangeRunModeDialog.RunModeSetting.None:
                            SynchronizeWithComboBox();
                            AddEvents();

                            RefreshFormEnabledStatus();
                            return;
                    }
                }
            }

            #endregion

            // With the callback cleared, the Selection setter goes to the base setter, so
            // ProgModeChanged is not consulted for this programmatic change; the callback is
            // restored right after.
            _ProgMode.PreviewSelectionChangedAction = null;
            _ProgMode.Selection = _ProgMode.SourceCollection[source];
            _ProgMode.PreviewSelectionChangedAction = ProgModeChanged;

            // The "Teams" app is left out of the data re-check; the node status below is refreshed
            // either way.
            if (this._appName != "Teams")
            {
                _service.GetAppByName(_appName).AsyncCheckData(false);
            }
            
            RefreshFormEnabledStatus();
        }

        /// <summary>
        /// Ignores loads for other apps; for this app, it ticks the button that matches the combo
        /// and reattaches the subclass handlers.
        /// </summary>
        private void RecapLoaded(RecapLoadedEventArgs e)
        {
            if (e.AppName != this._appName)
            {
                return;
            }

            SynchronizeWithComboBox();
            AddEvents();
        }

        protected void SynchronizeWithComboBox()
        {
            // With no selection the key is -1. If no button has the key, nothing is ticked and the
            // handlers are not removed.
            var id = _ProgMode.Selection != null ? _ProgMode.Selection.KeyInServer : -1;
            if (_buttons.ContainsKey(id))
            {
                // Handlers are removed first so that setting IsChecked does not fire them; the
                // caller then calls AddEvents to restore them.
                RemoveEvents();
                _buttons[id].IsChecked = true;
            }
        }

        #region UpdateGeometry

        private RelayActionCommand<object> _updateGeometryCommand;

        public RelayActionCommand<object> UpdateGeometryCommand =>
            _updateGeometryCommand ?? (_updateGeometryCommand =
                new RelayActionCommand<object>(ExecuteUpdateGeometryCommand, CanExecuteUpdateGeometryCommand));

        private void ExecuteUpdateGeometryCommand(object args)
        {
            try
            {
                if (null != ApplicationNames.CurrentAppName)
                {
                    IATVApp currentApp = _service.GetAppByName(ApplicationNames.CurrentAppName);
                    if (null != currentApp)
                    {
                        object oCurrentApp = currentApp;
                        _service.UpdateApp(ref oCurrentApp);
                    }
                }
            }
            catch
            {
            }
            _container.Resolve<IShellApplication>();
        }

        /// <summary>
        /// Returns false for a null name, a missing service or a service holding a single app.
        /// Otherwise it returns true only if the named app has HasResults set; for example, two
        /// apps with the named one having results gives true.
        /// </summary>
        private bool CanExecuteUpdateGeometryCommand(object appName)
        {
            if (null == appName)
            {
                return false;
            }

            if (null == _service || null == appName || 1 == _service.Apps.Count)
            {
                return false;
            }

            if (_service.GetAppByName(appName.ToString()).HasResults)
            {
                return true;
            }

            return false;
        }

        #endregion

        private void RefreshFormEnabledStatus()
        {
            var app = _service.GetAppByName(_appName);
            if (app != null)
            {
                AppViewsHelper.GetAppViews(app, _container).SetNodeStatus();
            }
        }

        #endregion
    }
}
