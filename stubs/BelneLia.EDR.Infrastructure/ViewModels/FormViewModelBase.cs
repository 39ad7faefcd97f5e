// Stands in for the host's FormViewModelBase: the view model of an input form (the DataContext of a FormView), its tabs and selected tab.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelneLia.EDR.Infrastructure.BasicDataTypes;

namespace BelneLia.EDR.Infrastructure
{
    public delegate void SelectedTabItemChangingHandler(int oldTabIndex, int newTabIndex, Tab newTab);

    public class FormViewModelBase : NotifiableBase
    {
        private readonly List<FormTabViewModelBase> _TabViewModels;
        // Held untyped so that the class loads where WPF is absent; it is a List<Tab>.
        private IList _TabsInForm;

        public FormViewModelBase(IEnumerable<FormTabViewModelBase> tabViewModels)
        {
            _TabViewModels = tabViewModels.ToList();
        }

        public event SelectedTabItemChangingHandler OnSelectedTabItemChanging;

        /// <summary>
        /// One Tab per tab view model, in order, with the tab view model as its DataContext; made on
        /// first use.
        /// </summary>
        public IList<Tab> TabsInForm
        {
            get
            {
                if (_TabsInForm == null)
                {
                    // A loop, not a lambda: a cached lambda would put a Tab-typed field in the
                    // class's closure type.
                    var tabs = new List<Tab>();
                    foreach (var tabViewModel in _TabViewModels)
                    {
                        tabs.Add(new Tab { DataContext = tabViewModel });
                    }
                    _TabsInForm = tabs;
                }
                return (IList<Tab>)_TabsInForm;
            }
        }

        public int SelectedTabIndex { get; private set; }

        /// <summary>
        /// OnSelectedTabItemChanging is raised before the selection moves to another tab.
        /// </summary>
        public Tab SelectedTab
        {
            get { return SelectedTabIndex < TabsInForm.Count ? TabsInForm[SelectedTabIndex] : null; }
            set
            {
                int newIndex = TabsInForm.IndexOf(value);
                if (newIndex < 0 || newIndex == SelectedTabIndex)
                {
                    return;
                }
                OnSelectedTabItemChanging?.Invoke(SelectedTabIndex, newIndex, value);
                SelectedTabIndex = newIndex;
                Notify(nameof(SelectedTab));
            }
        }

        /// <summary>
        /// The variables behind the controls of the selected tab, or of all tabs.
        /// </summary>
        public IEnumerable<VarPropertyItem> GetPropertyList(bool selectedTabOnly)
        {
            var tabs = selectedTabOnly ? _TabViewModels.Skip(SelectedTabIndex).Take(1) : _TabViewModels;
            return tabs.SelectMany(tab => tab.GetEDRControlList()).SelectMany(control => control.GetPropertyItems()).ToList();
        }
    }
}
