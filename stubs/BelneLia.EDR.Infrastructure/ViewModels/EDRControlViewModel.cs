// Stands in for the host's EDRControlViewModel: the base of the view models of controls bound to a host variable.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ATVInterfacesVB;
using BelneLia.EDR.Infrastructure.BasicDataTypes;

namespace BelneLia.EDR.Infrastructure.CommonViewModel
{
    public abstract class EDRControlViewModel : INotifyPropertyChanged
    {
        private static IATVService s_Service;
        private FormTabViewModelBase _TabViewModel;
        private bool _Enabled = true;
        private bool _IsHighLight;

        /// <summary>
        /// The bag's "Variable" names the host variable; a "TabViewModel" in the bag puts the
        /// control on that tab.
        /// </summary>
        protected EDRControlViewModel(IATVApp app, EDRPropertyBag bag)
        {
            ContainerApp = app;
            VariableName = bag.ReadProperty("Variable", string.Empty);
            TabViewModel = bag.ReadProperty<FormTabViewModelBase>("TabViewModel", null);
            s_Service = app.ATVService as IATVService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The drag-and-drop format setting of the variables dragged off the controls.
        /// </summary>
        public static class DragDropFormat
        {
            /// <summary>
            /// The service's VarDragDropType as last read.
            /// </summary>
            internal static short Type { get; private set; }

            /// <summary>
            /// Reads the setting again from the service the controls were built on.
            /// </summary>
            public static void Refresh()
            {
                if (s_Service != null)
                {
                    Type = s_Service.VarDragDropType;
                }
            }
        }

        public IATVApp ContainerApp { get; }

        public string VariableName { get; }

        public FormTabViewModelBase TabViewModel
        {
            get { return _TabViewModel; }
            set
            {
                _TabViewModel = value;
                _TabViewModel?.AddControl(this);
            }
        }

        public virtual bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    NotifyPropertyChanged(nameof(Enabled));
                }
            }
        }

        public bool IsHighLight
        {
            get { return _IsHighLight; }
            set
            {
                _IsHighLight = value;
                NotifyPropertyChanged(nameof(IsHighLight));
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The host scalar the bag's "Variable" names; a missing one throws.
        /// </summary>
        protected IATVScalar GetScalar()
        {
            var scalar = ContainerApp.Scalars[VariableName];
            if (scalar == null)
            {
                throw new ArgumentException("The application has no scalar " + VariableName);
            }
            return scalar;
        }

        /// <summary>
        /// The rows of the variable list for the variables this control shows; here its scalar.
        /// </summary>
        internal virtual IEnumerable<VarPropertyItem> GetPropertyItems()
        {
            var scalar = GetScalar();
            return new[] { CreatePropertyItem(scalar.VName, scalar.VType, scalar.Uom, scalar.szValue) };
        }

        /// <summary>
        /// The row of one variable: its name, type, unit, value and caption.
        /// </summary>
        protected VarPropertyItem CreatePropertyItem(string vName, string vType, string uom, string value)
        {
            var service = ContainerApp.ATVService as IATVService;
            return new VarPropertyItem
            {
                Name = vName,
                DataType = vType,
                Category = uom,
                Type = GetType().Name,
                Value = value,
                Description = service?.GetCaption(ContainerApp.Name, vName, ContainerApp.Language, false),
                Key = vName
            };
        }
    }
}
