/*
 * Hosts the run-status list. Once a RunStatusViewModel becomes the data context, every change to
 * its message collection scrolls the list to the last item, and closing the window runs the view
 * model's close command to store the close-form setting.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BelneLia.EDR.Components.UtilityForms.RunStatus
{
    /// <summary>
    /// Interaction logic for frmRunStatus.xaml
    /// </summary>
    public partial class frmRunStatus : Window
    {
        public frmRunStatus()
        {
            // The style is looked up before InitializeComponent; if the resource is missing, the
            // as cast yields null and the default style applies.
            Style = Application.Current.TryFindResource("BaseDialogStyleNoAnimation") as Style;

            InitializeComponent();

            DataContextChanged += new DependencyPropertyChangedEventHandler(frmRunStatus_DataContextChanged);
        }

        private void frmRunStatus_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {   
            if (this.DataContext == null)
            {
                return;
            }

            RunStatusViewModel ctx = this.DataContext as RunStatusViewModel;

            if (ctx == null)
            {
                return;
            }

            ctx.Messages.CollectionChanged += new NotifyCollectionChangedEventHandler(Messages_CollectionChanged);
        }

        private void Messages_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // Scrolling is queued at Loaded priority so it runs after the list has generated the
            // newly added item.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    this.listView.ScrollIntoView(listView.Items[listView.Items.Count - 1]);
                }));
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(
            System.ComponentModel.CancelEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }

            RunStatusViewModel ctx = this.DataContext as RunStatusViewModel;

            if (ctx == null)
            {
                return;
            }

            // Stores the close-form checkbox state before the window goes away.
            ctx.CloseCommand.Execute(null);
        }
    }
}
