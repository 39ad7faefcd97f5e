// Stands in for the host's FormView: the view of an input form, a TabControl of Tabs over a FormViewModelBase.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BelneLia.EDR.Infrastructure
{
    public class FormView : UserControl
    {
        /// <summary>
        /// The content is a TabControl of the DataContext's TabsInForm, its selection the SelectedTab.
        /// </summary>
        public FormView()
        {
            var tabs = new TabControl();
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, nameof(FormViewModelBase.TabsInForm));
            tabs.SetBinding(Selector.SelectedItemProperty, nameof(FormViewModelBase.SelectedTab));
            Content = tabs;
        }
    }
}
