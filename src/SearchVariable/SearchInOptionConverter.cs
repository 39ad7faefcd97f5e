/*
 * Converts between a SearchInOption value and the checked state of one button, with the converter
 * parameter naming the option each button stands for: "All", "Input" or "Results".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BelneLia.EDR.Components.UtilityForms.SearchVariable
{
    public class SearchInOptionConverter : IValueConverter
    {
        private static readonly string StrAll = "All";
        private static readonly string StrInput = "Input";
        private static readonly string StrOutput = "Results";


        #region IValueConverter Members

        /// <summary>
        /// Returns true only when the value's option matches the parameter text, so the button for
        /// the current option is checked and all others unchecked; a null value gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture) //enum to bool
        {
            if (value == null)
                return false;

            // The value is unboxed as SearchInOption, and the parameter must be set on the
            // binding, since ToString is called on it.
            var val = (SearchInOption)value;
            var para = parameter.ToString();
            if (val == SearchInOption.All && para == SearchInOptionConverter.StrAll)
            {
                return true;
            }
            if (val == SearchInOption.Input && para == SearchInOptionConverter.StrInput)
            {
                return true;
            }
            if (val == SearchInOption.Results && para == SearchInOptionConverter.StrOutput)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a true value (the button being checked) picks an option; false (the button being
        /// unchecked as another one is checked) leaves the option as it is, and an unknown parameter
        /// gives Undefined.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture) //bool to enum
        {
            // A null value gives Undefined rather than leaving the option unchanged.
            if (value == null)
                return SearchInOption.Undefined;
            var val = (bool)value;
            if (!val)
                return Binding.DoNothing;
            // From here the value is always true, so each check below turns on the parameter
            // alone.
            var para = parameter.ToString();
            if (val == true && para == SearchInOptionConverter.StrAll)
            {
                return SearchInOption.All;
            }
            if (val == true && para == SearchInOptionConverter.StrInput)
            {
                return SearchInOption.Input;
            }
            if (val == true && para == SearchInOptionConverter.StrOutput)
            {
                return SearchInOption.Results;
            }

            return SearchInOption.Undefined;
        }
        #endregion
    }

}
