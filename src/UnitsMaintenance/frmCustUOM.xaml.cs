/*
 * Code-behind for a custom unit-of-measure window that filters keyboard input for two numeric text
 * boxes and forwards other control events to commands on its view model. The constructor links the
 * up-down control to the decimal box and subscribes to ViewClosedEvent, so publishing that event
 * closes the window. The decimal-places box accepts whole numbers up to 10. The equivalence box
 * accepts a decimal number written with the current culture's decimal symbol. Selection and
 * drop-down events pass the selected item, the combo's Tag, or nothing to the matching commands.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BelneLia.EDR.Infrastructure.Events;
using Unity;
using Microsoft.Practices.Composite.Events;
using System.Windows.Controls;

namespace BelneLia.EDR.Components.UtilityForms.UnitsMaintenance
{
    public partial class frmCustUOM : Window
    {
        private readonly IUnityContainer _container;
        public frmCustUOM(IUnityContainer container)
        {
            InitializeComponent();
            _container = container;
            upDownDecimal.BuddyControl = this.txtDecimal;

            // Without a container the window does not subscribe and will not close on
            // ViewClosedEvent.
            if (_container != null)
            {
                _container.Resolve<IEventAggregator>()
                          .GetEvent<ViewClosedEvent>().Subscribe(OnViewClosed);
            }
        }
        /// <summary>
        /// The event payload is ignored, so any published ViewClosedEvent closes this window.
        /// </summary>
        private void OnViewClosed(ViewClosedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Formats 0.1 with the current culture and strips the digits, leaving only the separator.
        /// For example "0.1" gives "." and "0,1" gives ",".
        /// </summary>
        private string GetSystemDecimalSymbol()
        {
            return (0.1).ToString().Replace("0", string.Empty).Replace("1", string.Empty);
        }
        /// <summary>
        /// The three checks run in turn, and any of them can reject the character. The candidate
        /// value is the typed text appended to the end of the current text. For example "1" then
        /// "0" gives 10, which is accepted, while "1" then "1" gives 11, which is refused.
        /// </summary>
        private void txtDecimal_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int result;
            TextBox tb = sender as TextBox;

            if (!int.TryParse(e.Text, out result))
            {
                e.Handled = true;
            }

            // Refuses a second leading zero, so "00" cannot be typed.
            if (tb.Text == "0" && e.Text == "0")
            {
                e.Handled = true;
            }

            if (int.TryParse((tb.Text + e.Text), out result))
            {
                if (result > 10)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Accepts only digits and the culture decimal symbol. The whole-number part is limited to
        /// what int can parse, a second symbol is refused, and the fraction is capped at 9 digits.
        /// </summary>
        private void txtEqu_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int result;
            TextBox tb = sender as TextBox;
            string symbol = GetSystemDecimalSymbol();
            if (!int.TryParse(e.Text, out result))
            {
                if (e.Text != symbol)
                {
                    e.Handled = true;
                    return;
                }
            }

            // Before any separator exists, the digits so far plus the new one must still parse as
            // an int. For example a digit after "2147483647" is refused.
            if (e.Text != symbol)
            {
                if (!tb.Text.Contains(symbol))
                {
                    if (!int.TryParse(tb.Text + e.Text, out result))
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }


            if (e.Text == symbol)
            {
                if (tb.Text.Contains(symbol))
                {
                    e.Handled = true;
                    return;
                }
            }

            // Counts the digits after the separator; once there are 10, more input is refused.
            if (tb.Text.Contains(symbol))
            {

                if (tb.Text.Split(symbol.ToCharArray())[1].Length >= 10)
                {
                    e.Handled = true;
                    return;
                }
            }

            // A box holding only the separator is rewritten with a leading zero. For example "."
            // then "5" becomes "0.5", with the caret moved to the end and the original input
            // suppressed.
            if (tb.Text == symbol)
            {
                tb.Text = "0" + symbol + e.Text;
                tb.Select(tb.Text.Length, 0);
                e.Handled = true;
            }

        }

        /// <summary>
        /// Space is refused at the key level in addition to the text-input filter.
        /// </summary>
        private void txtDecimal_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void txtEqu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The events below are answered by the view model's commands; the selection ones pass the
        /// picked item, a default combo passes its set label (its Tag).
        /// </summary>
        private frmCustUOMViewModel ViewModel
        {
            // Each handler below assumes DataContext is this view model type.
            get { return this.DataContext as frmCustUOMViewModel; }
        }

        private void cmbDefaultSet_DropDownOpened(object sender, EventArgs e)
        {
            ViewModel.cmbDefaultSet_DropDownOpenedCommand.Execute(null);
        }

        private void dblCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.dblCategory_SelectionChangedCommand.Execute(dblCategory.SelectedItem);
        }

        private void dbcDefault_DropDownClosed(object sender, EventArgs e)
        {
            // The closed combo's Tag is sent as the set label.
            ViewModel.dbcDefault_DropDownClosedCommand.Execute(((ComboBox)sender).Tag);
        }

        private void dbcCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.dbcCategory_SelectionChangedCommand.Execute(dbcCategory.SelectedItem);
        }

        private void dbcUnitLB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.dbcUnitLB_SelectionChangedCommand.Execute(dbcUnitLB.SelectedItem);
        }

        private void txtEqu_KeyUp(object sender, KeyEventArgs e)
        {
            ViewModel.txtEqu_KeyUpCommand.Execute(null);
        }

        private void txtDecimal_KeyUp(object sender, KeyEventArgs e)
        {
            ViewModel.txtDecimal_KeyUpCommand.Execute(null);
        }
    }
}
