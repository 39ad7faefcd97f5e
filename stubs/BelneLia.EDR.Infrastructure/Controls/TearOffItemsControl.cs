// Stands in for the host's TearOffItemsControl: the container that holds a form tab's content.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.Controls
{
    public class TearOffItemsControl : ItemsControl
    {
    }
}
