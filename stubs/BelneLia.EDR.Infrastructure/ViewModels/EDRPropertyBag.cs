// Stands in for the host's EDRPropertyBag: the named settings (Variable, ElementInArray, ...) a control view model is built from.
using System.Collections.Generic;

namespace BelneLia.EDR.Infrastructure.CommonViewModel
{
    public class EDRPropertyBag
    {
        private readonly Dictionary<string, object> _Properties = new Dictionary<string, object>();

        public void WriteProperty(string key, object value)
        {
            _Properties[key] = value;
        }

        /// <summary>
        /// The stored value, or defaultValue when the key was never written or holds another type.
        /// </summary>
        public T ReadProperty<T>(string key, T defaultValue)
        {
            object value;
            return _Properties.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    public enum CBCaptionStyle
    {
        NoCaption,
        HideCaption
    }

    public enum DataOrientation
    {
        Horizontal
    }
}
