// Stands in for the host's ScaleSlider: the zoom slider of a preview.
using System.Windows.Controls;

namespace BelneLia.EDR.Infrastructure.CommonControls
{
    public class ScaleSlider : Slider
    {
    }
}
