// Stand-in of the host (IDE core) type MacAddress: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A MAC address given as text ("AA-BB-CC-DD-EE-FF" or with ':'); empty or invalid text is six zero bytes.</summary>
    public class MacAddress
    {
        private readonly byte[] _bytes = new byte[6];

        public MacAddress(string stAddress)
        {
            string[] parts = (stAddress ?? string.Empty).Split('-', ':');
            if (parts.Length != 6)
                return;
            var bytes = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                if (!byte.TryParse(parts[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                    return;
            }
            Array.Copy(bytes, _bytes, 6);
        }

        /// <summary>The six bytes of the address (a copy).</summary>
        public byte[] GetMacAddressArray => (byte[])_bytes.Clone();
    }
}
