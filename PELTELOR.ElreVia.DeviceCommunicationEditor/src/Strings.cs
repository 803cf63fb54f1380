// Written for this build: the plug-in's string resources (not shipped); the texts, this build's wording, are in Strings.resx.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceCommunicationEditor.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, Culture ?? CultureInfo.CurrentUICulture);
        }

        internal static string Anonymous { get { return Get("Anonymous"); } }

        internal static string OnlineUser { get { return Get("OnlineUser"); } }

        internal static string ToolTipOnlineUserStatusField { get { return Get("ToolTipOnlineUserStatusField"); } }

        internal static string ErrorScanAlreadyInProgress { get { return Get("ErrorScanAlreadyInProgress"); } }

        internal static string ErrorWrongTargetID { get { return Get("ErrorWrongTargetID"); } }

        internal static string ErrorTargetIdMismatch { get { return Get("ErrorTargetIdMismatch"); } }

        internal static string ApplicationsPageName { get { return Get("ApplicationsPageName"); } }

        internal static string UpDownloadPageName { get { return Get("UpDownloadPageName"); } }

        internal static string PLCShellPageName { get { return Get("PLCShellPageName"); } }

        internal static string SyncFilesPageName { get { return Get("SyncFilesPageName"); } }

        internal static string UserManagementPageName { get { return Get("UserManagementPageName"); } }

        internal static string RightsManagementPageName { get { return Get("RightsManagementPageName"); } }

        internal static string SymbolSetAuthorizationName { get { return Get("SymbolSetAuthorizationName"); } }

        internal static string BackupAndRestorePageName { get { return Get("BackupAndRestorePageName"); } }

        internal static string LoggerPageName { get { return Get("LoggerPageName"); } }

        internal static string CommunicationPageName { get { return Get("CommunicationPageName"); } }
    }
}
