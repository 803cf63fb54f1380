/*
 * A static facade over one shared ExtensionOptions instance that supplies the China and Global
 * server URIs, the selected server type and the download directory; the setters write straight
 * into that instance.
 */
using System.Net.NetworkInformation;

namespace PelreLin.FwPkg.Update
{
    static class ExtensionOptionsHelper
    {
        private static ExtensionOptions _option = new ExtensionOptions();
        public static string ExtensionServerChina { get { return _option.ChinaServerUri; } }
        public static string ExtensionServerGlobal { get { return _option.GlobalServerUri; } }
        public static OnlineDownloadServerType ExtensionServerSelectedServer { get { return _option.SelectedServer; } set { _option.SelectedServer = value; } }
        public static string ExtensionDefaultDirectory { get { return _option.DefaultDirectory; } set { _option.DefaultDirectory = value; } }
    }
}
