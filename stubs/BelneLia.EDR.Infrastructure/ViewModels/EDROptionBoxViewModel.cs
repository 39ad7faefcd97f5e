// Stands in for the host's EDROptionBoxViewModel: option buttons bound to a host scalar; the options are the host list of the same name.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ATVInterfacesVB;

namespace BelneLia.EDR.Infrastructure.CommonViewModel
{
    public class EDROptionBoxViewModel : EDRControlViewModel
    {
        private readonly IATVScalar _Scalar;

        /// <summary>
        /// The option whose key the scalar holds starts checked.
        /// </summary>
        public EDROptionBoxViewModel(IATVApp app, EDRPropertyBag bag) : base(app, bag)
        {
            _Scalar = GetScalar();
            var list = (app.ATVService as IATVService).GetList(VariableName, app.Language);
            SourceCollection = new ObservableCollection<OptionBoxItem>();
            for (int i = 0; list != null && i < list.Count; i++)
            {
                var key = list.get_Items(i).Key;
                SourceCollection.Add(new OptionBoxItem(this, key, list.get_Items(i).Item, key.ToString() == _Scalar.szValue));
            }
        }

        public class SelectionChangedEventArgs : EventArgs
        {
            internal SelectionChangedEventArgs(int selectionItemKey)
            {
                SelectionItemKey = selectionItemKey;
            }

            /// <summary>
            /// The position of the checked option, counted from 0.
            /// </summary>
            public int SelectionItemKey { get; }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionItemChanged;

        public ObservableCollection<OptionBoxItem> SourceCollection { get; }

        /// <summary>
        /// Checking an option unchecks the others, writes its key into the scalar and raises
        /// SelectionItemChanged.
        /// </summary>
        internal void Check(OptionBoxItem checkedItem)
        {
            foreach (var item in SourceCollection)
            {
                item.SetChecked(item == checkedItem);
            }
            _Scalar.SetField(checkedItem.KeyInServer.ToString());
            SelectionItemChanged?.Invoke(this, new SelectionChangedEventArgs(SourceCollection.IndexOf(checkedItem)));
        }
    }

    /// <summary>
    /// One option of an option box: the key the host stores, the text shown and whether it is checked.
    /// </summary>
    public class OptionBoxItem : INotifyPropertyChanged
    {
        private readonly EDROptionBoxViewModel _Owner;
        private bool _IsChecked;

        internal OptionBoxItem(EDROptionBoxViewModel owner, int keyInServer, string text, bool isChecked)
        {
            _Owner = owner;
            KeyInServer = keyInServer;
            Text = text;
            _IsChecked = isChecked;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal int KeyInServer { get; }

        public string Text { get; }

        /// <summary>
        /// Checking the option (the view's radio button) selects it; unchecking alone does nothing.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (value && !_IsChecked)
                {
                    _Owner.Check(this);
                }
            }
        }

        internal void SetChecked(bool isChecked)
        {
            if (_IsChecked != isChecked)
            {
                _IsChecked = isChecked;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }
    }
}
