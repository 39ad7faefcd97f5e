/*
 * Picks the icon for a variable row from two bound booleans. The first chooses between result and
 * input images, and the second between enabled and disabled ones. Missing or non-bool values give
 * no image, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BelneLia.EDR.Components.UtilityForms.VariableExplorer
{
    public class IconConverter : IMultiValueConverter
    {
        private System.Windows.Media.ImageSourceConverter image = new System.Windows.Media.ImageSourceConverter();
        private const string def_InputEnabled = @"Images/inputenabled.BMP";
        private const string def_InputDisabled = @"Images/inputdisabled.BMP";
        private const string def_ResultEnabled = @"Images/resultsenabled.BMP";
        private const string def_ResultDisabled = @"Images/resultsdisabled.BMP";
        
        /// <summary>
        /// Mapping (values[0], values[1]): (true, true) gives the enabled result icon, (true,
        /// false) the disabled result icon, (false, true) the enabled input icon, and (false,
        /// false) the disabled input icon.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings that have not yet produced both values get null, so no image is shown.
            if (values == null || values.Length < 2)
            {
                return null;
            }

            if (!(values[0] is bool) || !(values[1] is bool))
            {
                return null;
            }

            if ((bool)values[0])
            {
                if ((bool)values[1])
                {
                    // The relative path is resolved against the application's base URI.
                    return new BitmapImage(new Uri(def_ResultEnabled, UriKind.Relative));
                }
                else
                {
                    return new BitmapImage(new Uri(def_ResultDisabled, UriKind.Relative));
                }
            }

            if ((bool)values[1])
                return new BitmapImage(new Uri(def_InputEnabled, UriKind.Relative));

            return new BitmapImage(new Uri(def_InputDisabled, UriKind.Relative));
            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
