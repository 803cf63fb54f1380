/*
 * A static facade over one shared FirmwareOptions instance that supplies the China and Global
 * server URIs, the selected server type and the local download directory; the setters write
 * straight into that instance.
 */
using System.Net.NetworkInformation;

namespace PelreLin.FwPkg.Update
{
    static class FirmwareOptionsHelper
    {
        private static FirmwareOptions _option = new FirmwareOptions();
        public static string FirmwareServerChina { get { return _option.ChinaServerUri; } }
        public static string FirmwareServerGlobal { get { return _option.GlobalServerUri; } }
        public static OnlineDownloadServerType FirmwareServerSelectedServer {get { return _option.SelectedServer; } set { _option.SelectedServer = value; } }
        public static string FirmwareDefaultDirectory { get { return _option.DefaultDirectory; } set { _option.DefaultDirectory = value; } }
    }
}
