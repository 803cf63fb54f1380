// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for part 042: the data behind the IP address control.
using System.ComponentModel;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Holds the address the IP address control shows, as dotted text; Ctrl+C in the control copies it.
    /// </summary>
    public class IpAddressViewModel : INotifyPropertyChanged
    {
        private string _addressText = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string AddressText
        {
            get { return _addressText; }
            set
            {
                if (_addressText == value)
                    return;
                _addressText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AddressText)));
            }
        }
    }
}
