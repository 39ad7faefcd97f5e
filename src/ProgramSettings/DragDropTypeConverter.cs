using System;
using System.Windows.Data;

#nullable enable
namespace BelneLia.EDR.Components.UtilityForms.ProgramSettings
{
    public class DragDropTypeConverter : IValueConverter
    {

        /// <summary>
        /// True when the bound int equals the integer in the converter parameter, e.g. value 2 with
        /// parameter "2" gives true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value == int.Parse((string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the parameter's number whatever the incoming value is, so a checked
            // radio-style control writes its own id back.
            return int.Parse((string)parameter);
        }
    }
}
