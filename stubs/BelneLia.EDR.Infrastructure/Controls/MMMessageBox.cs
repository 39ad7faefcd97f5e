// Stands in for the host's MMMessageBox: its message box.
using System.Windows;

namespace BelneLia.EDR.Infrastructure.ErrorReporter.UserControls
{
    public static class MMMessageBox
    {
        public static void Show(string message)
        {
            MessageBox.Show(message);
        }
    }
}
