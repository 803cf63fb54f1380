// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for part 042: the data behind the IP address control.
// (The constructor with an address, SetAddress and AddressChanged added for part 058's TCP slave page.)
using System;
using System.ComponentModel;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Holds the address the IP address control shows, as dotted text; Ctrl+C in the control copies it.
    /// </summary>
    public class IpAddressViewModel : INotifyPropertyChanged
    {
        private string _addressText = string.Empty;

        public IpAddressViewModel()
        {
        }

        public IpAddressViewModel(string address)
        {
            _addressText = address ?? string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the address changes (after PropertyChanged).</summary>
        public event EventHandler AddressChanged;

        /// <summary>Shows another address.</summary>
        public void SetAddress(string address)
        {
            AddressText = address ?? string.Empty;
        }

        public string AddressText
        {
            get { return _addressText; }
            set
            {
                if (_addressText == value)
                    return;
                _addressText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AddressText)));
                AddressChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
