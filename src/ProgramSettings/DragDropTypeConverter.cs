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
            // A checked radio-style control writes its own id back; an unchecked one writes
            // nothing, so it does not overwrite the newly chosen id.
            return Equals(value, true) ? int.Parse((string)parameter) : Binding.DoNothing;
        }
    }
}
