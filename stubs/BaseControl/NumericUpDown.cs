// Stands in for the host's NumericUpDown: up/down arrows that step the whole number in their buddy text box.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BelneLia.EDR.Components.BaseControl
{
    public class NumericUpDown : ScrollBar
    {
        public NumericUpDown()
        {
            // A wide range keeps the arrows live; the number itself lives in the buddy.
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
            Scroll += OnScroll;
        }

        public TextBox BuddyControl { get; set; }

        private void OnScroll(object sender, ScrollEventArgs e)
        {
            int value;
            if (BuddyControl == null || !int.TryParse(BuddyControl.Text, out value))
            {
                return;
            }
            // On a vertical scroll bar the up arrow is the small decrement.
            if (e.ScrollEventType == ScrollEventType.SmallDecrement)
            {
                BuddyControl.Text = (value + 1).ToString();
            }
            else if (e.ScrollEventType == ScrollEventType.SmallIncrement)
            {
                BuddyControl.Text = (value - 1).ToString();
            }
        }
    }
}
