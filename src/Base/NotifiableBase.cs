/*
 * Raises PropertyChanged with a given property name so bound views refresh; subclasses call Notify
 * from their setters.
 */
using System.ComponentModel;

namespace BelneLia.EDR.Components.UtilityForms.Base
{
    public class NotifiableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
