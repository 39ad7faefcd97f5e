/*
 * Negates a bool both ways, so a binding shows and writes back the opposite value; a null or
 * non-bool value throws at the cast.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace BelneLia.EDR.Components.UtilityForms.ProgramSettings
{
    public class BoolReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? false : true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? false : true;
        }
    }
}
