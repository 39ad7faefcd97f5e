// Stands in for the host's Tab: one tab of a FormView, with its content; its DataContext is its FormTabViewModelBase.
using System.Windows;
using System.Windows.Controls;
using BelneLia.EDR.Infrastructure.Controls;

namespace BelneLia.EDR.Infrastructure
{
    public class Tab : TabItem
    {
        public UserControl TabContent { get; set; }

        public TearOffItemsControl TabContentWithTearOff { get; set; }

        public FormTabViewModelBase TabViewModel
        {
            get { return DataContext as FormTabViewModelBase; }
        }

        public Visibility TabVisibility
        {
            get { return Visibility; }
        }
    }
}
