// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for part 042: a plain view model that raises PropertyChanged.
using System.ComponentModel;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Base of simple view models: raises PropertyChanged for the named property.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
