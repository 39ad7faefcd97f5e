// Stands in for the host's Tab: one tab of a FormView, with its content; its DataContext is its FormTabViewModelBase.
using System.Windows;
using System.Windows.Controls;
using BelneLia.EDR.Infrastructure.Controls;

namespace BelneLia.EDR.Infrastructure
{
    public class Tab : TabItem
    {
        /// <summary>
        /// The tab shows its content, a plain UserControl, inside its TearOffItemsControl.
        /// </summary>
        public Tab()
        {
            TabContentWithTearOff.Items.Add(TabContent);
            Content = TabContentWithTearOff;
        }

        public UserControl TabContent { get; set; } = new UserControl();

        public TearOffItemsControl TabContentWithTearOff { get; set; } = new TearOffItemsControl();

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
