// Stands in for the host's EDREditViewModel: an edit box bound to a host scalar.
using System.Collections.Generic;
using ATVInterfacesVB;

namespace BelneLia.EDR.Infrastructure.CommonViewModel
{
    public class EDREditViewModel : EDRControlViewModel
    {
        private static readonly Dictionary<IATVApp, Dictionary<string, EDREditViewModel>> s_AppViewModels = new Dictionary<IATVApp, Dictionary<string, EDREditViewModel>>();
        private readonly IATVScalar _Scalar;

        protected EDREditViewModel(IATVApp app, EDRPropertyBag bag) : base(app, bag)
        {
            _Scalar = GetScalar();
        }

        /// <summary>
        /// The scalar's text; an edit is written into the scalar as typed.
        /// </summary>
        public string Text
        {
            get { return _Scalar.szValue; }
            set
            {
                _Scalar.SetField(value);
                NotifyPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// One view model per app and variable: a second call for the same variable returns the first.
        /// </summary>
        public static EDREditViewModel GetEDREditViewModel(IATVApp app, EDRPropertyBag bag)
        {
            if (!s_AppViewModels.ContainsKey(app))
            {
                s_AppViewModels.Add(app, new Dictionary<string, EDREditViewModel>());
            }
            var viewModels = s_AppViewModels[app];
            var key = bag.ReadProperty("Variable", string.Empty);
            if (!viewModels.ContainsKey(key))
            {
                viewModels.Add(key, new EDREditViewModel(app, bag));
            }
            return viewModels[key];
        }

        public static void ClearEDREditViewModels(IATVApp app)
        {
            s_AppViewModels.Remove(app);
        }
    }
}
