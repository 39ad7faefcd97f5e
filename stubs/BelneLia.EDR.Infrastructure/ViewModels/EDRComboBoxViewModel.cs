// Stands in for the host's EDRComboBoxViewModel: a combo box bound to a host scalar; its choices are the host list of the same name.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ATVInterfacesVB;

namespace BelneLia.EDR.Infrastructure.CommonViewModel
{
    public class EDRComboBoxViewModel : EDRControlViewModel
    {
        private static readonly Dictionary<IATVApp, Dictionary<string, EDRComboBoxViewModel>> s_AppViewModels = new Dictionary<IATVApp, Dictionary<string, EDRComboBoxViewModel>>();
        private readonly IATVScalar _Scalar;
        protected ImageComboBoxItem m_Selection;

        /// <summary>
        /// The choices are the items of the service list named like the variable; the selection is
        /// the choice whose key the scalar holds.
        /// </summary>
        protected EDRComboBoxViewModel(IATVApp app, EDRPropertyBag bag) : base(app, bag)
        {
            _Scalar = GetScalar();
            var list = (app.ATVService as IATVService).GetList(VariableName, app.Language);
            SourceCollection = new ObservableCollection<ImageComboBoxItem>();
            for (int i = 0; list != null && i < list.Count; i++)
            {
                SourceCollection.Add(new ImageComboBoxItem(list.get_Items(i).Key, list.get_Items(i).Item));
            }
            ReadSelection();
        }

        private void ReadSelection()
        {
            m_Selection = SourceCollection.FirstOrDefault(item => item.KeyInServer.ToString() == _Scalar.szValue);
            NotifyPropertyChanged(nameof(Selection));
        }

        public class SelectionChangedEventArgs : EventArgs
        {
        }

        /// <summary>
        /// Raised on every assignment of Selection, after the scalar is written.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionItemChanged;

        public ObservableCollection<ImageComboBoxItem> SourceCollection { get; }

        /// <summary>
        /// Setting a choice writes its key into the scalar.
        /// </summary>
        public virtual ImageComboBoxItem Selection
        {
            get { return m_Selection; }
            set
            {
                m_Selection = value;
                if (value != null)
                {
                    _Scalar.SetField(value.KeyInServer.ToString());
                }
                NotifyPropertyChanged(nameof(Selection));
                SelectionItemChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        /// <summary>
        /// One view model per app and variable: a second call for the same variable returns the first, its selection
        /// read again from the scalar.
        /// </summary>
        public static EDRComboBoxViewModel GetEDRComboBoxViewModel(IATVApp app, EDRPropertyBag bag)
        {
            var viewModels = GetCurrentAppDictionary(app);
            var key = GetVariableNameHashKey(bag);
            if (!viewModels.ContainsKey(key))
            {
                viewModels.Add(key, new EDRComboBoxViewModel(app, bag));
            }
            else
            {
                viewModels[key].ReadSelection();
            }
            return viewModels[key];
        }

        public static void ClearEDRComboBoxViewModels(IATVApp app)
        {
            s_AppViewModels.Remove(app);
        }

        protected static Dictionary<string, EDRComboBoxViewModel> GetCurrentAppDictionary(IATVApp app)
        {
            if (!s_AppViewModels.ContainsKey(app))
            {
                s_AppViewModels.Add(app, new Dictionary<string, EDRComboBoxViewModel>());
            }
            return s_AppViewModels[app];
        }

        protected static string GetVariableNameHashKey(EDRPropertyBag bag)
        {
            return bag.ReadProperty("Variable", string.Empty);
        }
    }

    /// <summary>
    /// One choice of a combo box: the key the host stores and the text shown.
    /// </summary>
    public class ImageComboBoxItem
    {
        internal ImageComboBoxItem(int keyInServer, string text)
        {
            KeyInServer = keyInServer;
            Text = text;
        }

        public int KeyInServer { get; }

        public string Text { get; }
    }
}
