// Written for this build: the device communication editor's own user management helper (not shipped).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class UserManagementHelper
    {
        /// <summary>The user logged in to the online device (empty for none).</summary>
        internal static string GetOnlineUserName(IOnlineDevice onlineDevice)
        {
            var device = onlineDevice as IOnlineDevice6;
            return device == null ? string.Empty : device.LoggedOnUsername ?? string.Empty;
        }
    }
}
