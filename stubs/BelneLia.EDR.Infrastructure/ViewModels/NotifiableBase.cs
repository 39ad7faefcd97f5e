// Stands in for the host's BasicDataTypes.NotifiableBase: a base class that raises PropertyChanged.
using System.ComponentModel;

namespace BelneLia.EDR.Infrastructure.BasicDataTypes
{
    public abstract class NotifiableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
