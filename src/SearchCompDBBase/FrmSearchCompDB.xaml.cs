/*
 * Hosts the component search window. A button click closes it. Each time the window starts
 * closing, the base window's closing logic runs first, and then the view model in DataContext is
 * asked to save through SaveWhenClosing.
 */
using System.ComponentModel;
using System.Windows;
using BelneLia.EDR.Components.UtilityForms.Base;
using DynamicPropertyControl;

namespace BelneLia.EDR.Components.UtilityForms.SearchCompDBBase
{
    /// <summary>
    /// Interaction logic for FrmSearchCompDB.xaml
    /// </summary>
    public partial class FrmSearchCompDB : Window
    {
        public FrmSearchCompDB()
        {
            InitializeComponent();
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            (this.DataContext as SearchCompDBViewModelBase).SaveWhenClosing();
        }
    }
}
