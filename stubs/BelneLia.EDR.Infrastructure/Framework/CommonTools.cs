// Stands in for the host's BelneLia.EDR.Infrastructure.CommonTools: colours, control helpers, the preview scale and control-type constants.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using ATVInterfacesVB;

namespace BelneLia.EDR.Infrastructure.CommonTools
{
    public static class ColorManager
    {
        public static readonly Brush COLOR_AlternatingRowBackground_LightBlue = Brushes.LightBlue;
    }

    public static class EDRControlHelper
    {
        /// <summary>The number in the current culture's format, or 0 when the text is not a number.</summary>
        public static double CDouble(string text)
        {
            double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double value);
            return value;
        }

        public static bool IsNum(string text)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out _);
        }

        /// <summary>The app's label for the key, without a trailing colon.</summary>
        public static string GetLabelWithoutColon(IATVApp app, string labelKey)
        {
            var service = app.ATVService as IATVService;
            return service.GetLabel(app.Name, labelKey, app.Language).TrimEnd().TrimEnd(':').TrimEnd();
        }

        /// <summary>The service's list of the given variable type in the language.</summary>
        public static IATVList GetList(IATVService service, IATVApp app, string vtype, short language)
        {
            return service.GetList(vtype, language);
        }

        /// <summary>Splits the text at each separator into list (a new list when list is null).</summary>
        public static List<string> ParseString(string text, string separator, List<string> list)
        {
            var result = list ?? new List<string>();
            result.AddRange((text ?? string.Empty).Split(new[] { separator }, System.StringSplitOptions.None));
            return result;
        }
    }

    /// <summary>The zoom of the search dialog's form preview, bound two-way to its slider.</summary>
    public class ScaleManager : INotifyPropertyChanged
    {
        public static readonly double MinScale = 0.5;

        public static ScaleManager Instance { get; } = new ScaleManager();

        private double _searchVarScale = 1.0;

        public double SearchVarScale
        {
            get { return _searchVarScale; }
            set
            {
                _searchVarScale = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SearchVarScale)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public static class EDRConstants
    {
        public static class BelneLia_EDR_Components_EDRArray
        {
            /// <summary>The control type of an array, as in IATVArray.Category.</summary>
            public enum ControlType : short
            {
                CONTROL_TYPE_SIMPLE,
                CONTROL_TYPE_COMBO,
                CONTROL_TYPE_COMBOEDIT,
                CONTROL_TYPE_EDIT,
                CONTROL_TYPE_LANGUAGE
            }
        }
    }
}
