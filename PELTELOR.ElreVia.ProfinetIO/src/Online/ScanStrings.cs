// Written for this build: the texts of the PROFINET IO plug-in's scan command and dialog (Resx/PELTELOR.ElreVia.ProfinetIO.Online.*.resx).
using System.Resources;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    internal static class Strings
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Online.Strings", typeof(Strings).Assembly);

        internal static string CmdOnlineCheck_Name => s_resources.GetString("CmdOnlineCheck_Name");
        internal static string CmdOnlineCheck_Desc => s_resources.GetString("CmdOnlineCheck_Desc");
        internal static string CmdOnlineCheck_Tooltip => s_resources.GetString("CmdOnlineCheck_Tooltip");
        internal static string ErrorScanIdentNr => s_resources.GetString("ErrorScanIdentNr");
    }

    internal static class ScanRes
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Online.ScanRes", typeof(ScanRes).Assembly);

        internal static string ColumnDeviceName => s_resources.GetString("ColumnDeviceName");
        internal static string ColumnDeviceType => s_resources.GetString("ColumnDeviceType");
        internal static string ColumnStationName => s_resources.GetString("ColumnStationName");
        internal static string ColumnIdentNr => s_resources.GetString("ColumnIdentNr");
        internal static string ColumnMAC => s_resources.GetString("ColumnMAC");
        internal static string ColumnIP => s_resources.GetString("ColumnIP");
        internal static string ColumnSubnetMask => s_resources.GetString("ColumnSubnetMask");
        internal static string DeviceAttention => s_resources.GetString("DeviceAttention");
        internal static string DeviceNotFound => s_resources.GetString("DeviceNotFound");
        /// <summary>{0}: the error of the connection.</summary>
        internal static string ErrorDeviceConnection => s_resources.GetString("ErrorDeviceConnection");
        internal static string ErrorSubnetMismatch => s_resources.GetString("ErrorSubnetMismatch");
        /// <summary>{0}: the error.</summary>
        internal static string UnexpectedError => s_resources.GetString("UnexpectedError");
    }
}
