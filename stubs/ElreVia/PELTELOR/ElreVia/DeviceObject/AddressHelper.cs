// Stand-in of the host (IDE core) type AddressHelper: a plain replacement so the parts compile and run; not the real host.
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Reads a direct IEC address (%IX1.2, %QW4, %MD3, ...): its bit offset and the bits of its size.</summary>
    public static class AddressHelper
    {
        static readonly Regex ADDRESS = new Regex(@"^\s*%[IQM](?<size>[XBWDL]?)(?<n>\d+)(?:\.(?<bit>\d+))?\s*$", RegexOptions.IgnoreCase);

        /// <summary>The bits of the size letter (X or none: 1, B: 8, W: 16, D: 32, L: 64); 0 when it is no address.</summary>
        public static uint GetBitSize(string stAddress)
        {
            Match match = ADDRESS.Match(stAddress ?? string.Empty);
            if (!match.Success)
                return 0;
            switch (match.Groups["size"].Value.ToUpperInvariant())
            {
                case "B": return 8;
                case "W": return 16;
                case "D": return 32;
                case "L": return 64;
                default: return 1;
            }
        }

        /// <summary>The offset in bits from the start of the area (%IW2: 32; %IX1.2: 10); -1 when it is no address.</summary>
        public static int GetOffset(string stAddress)
        {
            Match match = ADDRESS.Match(stAddress ?? string.Empty);
            if (!match.Success)
                return -1;
            int n = int.Parse(match.Groups["n"].Value, CultureInfo.InvariantCulture);
            uint nBits = GetBitSize(stAddress);
            if (nBits == 1)
                return n * 8 + (match.Groups["bit"].Success ? int.Parse(match.Groups["bit"].Value, CultureInfo.InvariantCulture) : 0);
            return n * (int)nBits;
        }
    }
}
