// Missing vendor code (iptb: the IP address box of the CodeBase family's forms), written for this build from its callers
// (014's IP control handler); not the vendor's own file. Compiled into 014_CodeBaseUI.
using System;
using System.Net;
using System.Windows.Forms;

namespace iptb
{
    /// <summary>
    /// A box for an IPv4 address in dotted form. <see cref="ValueChanged"/> is raised when the text becomes a complete
    /// address (four numbers 0..255) other than the last one, or empty.
    /// </summary>
    public class IPTextBox : TextBox
    {
        private string lastValue = string.Empty;

        public event EventHandler ValueChanged;

        public static bool IsComplete(string text)
        {
            string[] parts = (text ?? string.Empty).Split('.');
            if (parts.Length != 4)
            {
                return false;
            }

            foreach (string part in parts)
            {
                if (part.Length == 0 || part.Length > 3 || !byte.TryParse(part, out _))
                {
                    return false;
                }
            }

            return IPAddress.TryParse(text, out _);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            string text = Text.Trim();
            if ((text.Length == 0 || IsComplete(text)) && text != lastValue)
            {
                lastValue = text;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
