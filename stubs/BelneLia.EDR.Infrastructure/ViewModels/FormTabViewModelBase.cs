// Stands in for the host's FormTabViewModelBase: the view model of one tab of an input form, holding the control view models on it.
using System.Collections.Generic;
using ATVInterfacesVB;
using BelneLia.EDR.Infrastructure.CommonViewModel;

namespace BelneLia.EDR.Infrastructure
{
    public class FormTabViewModelBase
    {
        private readonly List<EDRControlViewModel> _Controls = new List<EDRControlViewModel>();

        public FormTabViewModelBase(IATVApp app)
        {
            App = app;
        }

        public IATVApp App { get; }

        /// <summary>
        /// The control view models built with this tab in their property bag, in creation order.
        /// </summary>
        public List<EDRControlViewModel> GetEDRControlList()
        {
            return new List<EDRControlViewModel>(_Controls);
        }

        internal void AddControl(EDRControlViewModel control)
        {
            if (!_Controls.Contains(control))
            {
                _Controls.Add(control);
            }
        }
    }
}
