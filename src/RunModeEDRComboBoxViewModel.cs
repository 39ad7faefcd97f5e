/*
 * Run-mode combo view model, cached per app and variable-name key, that lets a caller accept
 * selection changes through PreviewSelectionChangedAction. In Standard or Premium start-up it also
 * turns itself off while the app is connected to simulators. That works through a private
 * dependency object bound to the app's IsConnectedToSimulators, whose change callback writes the
 * inverse into Enabled; Dispose clears the binding.
 */
using BelneLia.EDR.Infrastructure.CommonViewModel;
using ATVInterfacesVB;
using System;
using System.Windows;
using System.Windows.Data;
using BelneLia.EDR.Infrastructure;
using BelneLia.EDR.Infrastructure.BasicDataTypes;

namespace BelneLia.EDR.Components.UtilityForms
{
    /// <summary>
    /// Run mode related combobox
    /// Used to handle custom operation
    /// </summary>
    public class RunModeEDRComboBoxViewModel : EDRComboBoxViewModel, IDisposable
    {
        #region Inner Members

        private readonly PropertyBridgeObject _enabledBridge;
        private class PropertyBridgeObject: DependencyObject
        {
            #region Public & DP

            /// <summary>
            /// Connected (true) disables the view model and disconnected enables it. The callback
            /// fires only on a change, so an initial false equal to the default never touches
            /// Enabled.
            /// </summary>
            private static void OnEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
                (sender as PropertyBridgeObject)._vm.Enabled = !(bool)e.NewValue;
            }

            public bool Enabled
            {
                get { return (bool)GetValue(EnabledProperty); }
                set { SetValue(EnabledProperty, value); }
            }
            
            // Using a DependencyProperty as the backing store for Enabled.  
            // This enables animation, styling, binding, etc...
            public static readonly DependencyProperty EnabledProperty =
                DependencyProperty.Register(nameof(Enabled), typeof(bool), typeof(PropertyBridgeObject),
                    new FrameworkPropertyMetadata(new PropertyChangedCallback(OnEnabledPropertyChanged)));
            #endregion

            #region Constructor

            public PropertyBridgeObject(RunModeEDRComboBoxViewModel vm)
            {
                this._vm = vm;
            }

            #endregion

            #region Private Member
            private readonly RunModeEDRComboBoxViewModel _vm;
            #endregion
        }
        #endregion

        #region Properties

        /// <summary>
        /// Raises its own change notification after the base setter, so bound controls see every
        /// assignment, including the ones coming from the bridge.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                NotifyPropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// Returning true stores the new item directly and skips the base setter; returning false
        /// still passes the item to base.Selection.
        /// </summary>
        public Func<ImageComboBoxItem, bool> PreviewSelectionChangedAction { get; set; }

        public override ImageComboBoxItem Selection
        {
            get => m_Selection;
            set
            {
                // The callback is consulted only when both items are non-null and their
                // KeyInServer values differ. Choosing an item with the same key, or making a first
                // selection, goes straight to the base setter.
                if (PreviewSelectionChangedAction != null && value != null && m_Selection != null && m_Selection.KeyInServer != value.KeyInServer && PreviewSelectionChangedAction(value))
                {
                    m_Selection = value;
                    NotifyPropertyChanged(nameof(Selection));
                }
                else
                {
                    base.Selection = value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reuses the cached model for this app and key, filling in TabViewModel from the bag if it
        /// was missing. The "as" cast yields null when the cached entry under this key is not this
        /// type.
        /// </summary>
        public static RunModeEDRComboBoxViewModel GetRunModeEDRComboBoxViewModel(IATVApp pApp, EDRPropertyBag bag)
        {
            var comboBoxViewModels = GetCurrentAppDictionary(pApp);
            var key = GetVariableNameHashKey(bag);

            if (comboBoxViewModels.ContainsKey(key))
            {
                var tabViewModel = bag.ReadProperty<FormTabViewModelBase>("TabViewModel", null);
                if (comboBoxViewModels[key].TabViewModel == null && tabViewModel != null)
                {
                    comboBoxViewModels[key].TabViewModel = tabViewModel;
                }

                return comboBoxViewModels[key] as RunModeEDRComboBoxViewModel;
            }
            var cbo = new RunModeEDRComboBoxViewModel(pApp, bag);
            comboBoxViewModels.Add(key, cbo);
            return cbo;
        }

        protected RunModeEDRComboBoxViewModel(IATVApp pApp, EDRPropertyBag propertyBag) : base(pApp, propertyBag)
        {
            var service = pApp.ATVService as IATVService;

            // Other start-up modes leave _enabledBridge null and never bind.
            if (service.StartUpMode != ATVStartUpModes.Standard && service.StartUpMode != ATVStartUpModes.Premium)
                return;

            _enabledBridge = new PropertyBridgeObject(this);

            var b = new Binding(nameof(IATVApp.IsConnectedToSimulators))
            {
                Source = pApp
            };
            BindingOperations.SetBinding(_enabledBridge, PropertyBridgeObject.EnabledProperty, b);
        }

        public void Dispose()
        {
            // Repeats the constructor's start-up test so that ClearBinding runs only when the
            // bridge exists.
            var service = ContainerApp.ATVService as IATVService;
            if (service.StartUpMode != ATVStartUpModes.Standard && service.StartUpMode != ATVStartUpModes.Premium)
                return;

            BindingOperations.ClearBinding(_enabledBridge, PropertyBridgeObject.EnabledProperty);
        }
        #endregion
    }

}
