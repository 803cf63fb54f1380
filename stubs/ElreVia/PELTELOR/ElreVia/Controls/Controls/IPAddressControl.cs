// Stand-in of the host (IDE core) type IPAddressControl: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// An IPv4 address field: one text box showing the address dotted. A valid address typed into it becomes the address;
    /// other text leaves the last address, which the box shows again when the user leaves it.
    /// </summary>
    public class IPAddressControl : System.Windows.Forms.UserControl
    {
        readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill, AutoSize = false, Text = "0.0.0.0" };

        public IPAddressControl()
        {
            _textBox.TextChanged += (sender, e) =>
            {
                byte[] typed = Parse(_textBox.Text);
                if (typed != null && !typed.SequenceEqual(_addressBytes))
                    AddressBytes = typed;
            };
            _textBox.Leave += (sender, e) => _textBox.Text = Text;
            Controls.Add(_textBox);
        }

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
                if (!_addressBytes.SequenceEqual(Parse(_textBox.Text) ?? new byte[0]))
                    _textBox.Text = Text;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("AddressBytes"));
                FieldChangedEvent?.Invoke(this, new FieldChangedEventArgs());
            }
        }

        /// <summary>The address dotted; set to text that is no address, it keeps the last address.</summary>
        public override string Text
        {
            get { return string.Join(".", _addressBytes); }
            set
            {
                byte[] address = Parse(value);
                if (address != null)
                    AddressBytes = address;
            }
        }

        /// <summary>Whether the address can be edited.</summary>
        public bool ReadOnly
        {
            get { return _textBox.ReadOnly; }
            set { _textBox.ReadOnly = value; }
        }

        /// <summary>The four bytes of a dotted address ("192.168.0.1"), or null for text that is no address.</summary>
        static byte[] Parse(string stText)
        {
            string[] parts = (stText ?? string.Empty).Trim().Split('.');
            byte[] address = new byte[4];
            if (parts.Length != 4)
                return null;
            for (int i = 0; i < 4; i++)
                if (!byte.TryParse(parts[i], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out address[i]))
                    return null;
            return address;
        }
    }
}
