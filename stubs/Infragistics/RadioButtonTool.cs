// Stands in for Infragistics' ribbon RadioButtonTool: a radio button on the ribbon.
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class RadioButtonTool : RadioButton
    {
    }
}
