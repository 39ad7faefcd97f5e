/*
 * Converts between an ExchangerSide value and a bool for the one side named by the converter
 * parameter, which is compared against "Shell" or "Tube".
 */
using BelneLia.EDR.Resources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    public class SelectedSideConverter : IValueConverter
    {
        private const string StrShell = "Shell";
        private const string StrTube = "Tube";
        /// <summary>
        /// A null value gives false; otherwise the result is true only when the side matches the
        /// parameter, so Tube with parameter "Shell" gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            var enhanceSide = (ExchangerSide)value;            
            var strParam = parameter.ToString();
            return ((enhanceSide == ExchangerSide.Shell && strParam == StrShell)
                || (enhanceSide == ExchangerSide.Tube && strParam == StrTube));
        }
            
            

        /// <summary>
        /// Reads the bool relative to the parameter: true picks the named side and false the other
        /// one, so false with "Tube" returns Shell. A null value or any other parameter gives
        /// Undefined.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return ExchangerSide.Undefined;
            var boolVal = (bool)value;            
            var strParam = parameter.ToString();
            if ((boolVal && strParam == StrShell) || (!boolVal && strParam == StrTube))
                return ExchangerSide.Shell;
            else if((boolVal && strParam == StrTube) || (!boolVal && strParam == StrShell))
                return ExchangerSide.Tube;
            return ExchangerSide.Undefined;
        }
    }
}
