// Stand-in of the host (IDE core) type IPAddressControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IPAddressControl : System.Windows.Forms.UserControl
    {

        /// <summary>Raised when a property (the address) changed.</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when a field of the address changed (in the stand-in: whenever the address is set).</summary>
        public event System.EventHandler<FieldChangedEventArgs> FieldChangedEvent;

        byte[] _addressBytes = new byte[4];

        /// <summary>The four bytes of the address.</summary>
        public byte[] AddressBytes
        {
            get { return (byte[])_addressBytes.Clone(); }
            set
            {
                _addressBytes = value == null ? new byte[4] : (byte[])value.Clone();
                Text = string.Join(".", _addressBytes);
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("AddressBytes"));
                FieldChangedEvent?.Invoke(this, new FieldChangedEventArgs());
            }
        }

        /// <summary>Whether the address can be edited.</summary>
        public bool ReadOnly { get; set; }
    }
}
