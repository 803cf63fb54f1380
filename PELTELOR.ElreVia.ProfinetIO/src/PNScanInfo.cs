// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (one station found by a scan).
using System.Text;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>A station found on the network: its identity as it reported it, and the description found for it.</summary>
    internal class PNScanInfo
    {
        public int iVendorId;
        public int iProductID;
        public string StationName = string.Empty;
        /// <summary>The type of the station as it reported it (shown when no description is found).</summary>
        public string deviceType = string.Empty;
        public byte[] Mac = new byte[6];
        public byte[] IPAddress = new byte[4];
        public byte[] SubnetMask = new byte[4];
        /// <summary>The gateway the station reported (null: none).</summary>
        public byte[] DefaultGateway;
        /// <summary>Whether the station reported the ident number of its access point (module).</summary>
        public bool hasIdentNr;
        public uint IdentNr;
        /// <summary>The description of the repository that matches the station (null: none).</summary>
        public IDeviceDescription Devdesc;

        /// <summary>The name as an IEC identifier: letters, digits and single underscores; a leading digit gets an underscore.</summary>
        internal static string BuildIecIdentifier(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name ?? string.Empty)
            {
                char d = (c < 128 && char.IsLetterOrDigit(c)) ? c : '_';
                if (d == '_' && sb.Length > 0 && sb[sb.Length - 1] == '_')
                    continue;
                sb.Append(d);
            }
            string id = sb.ToString().Trim('_');
            if (id.Length == 0 || char.IsDigit(id[0]))
                id = "_" + id;
            return id;
        }
    }
}
