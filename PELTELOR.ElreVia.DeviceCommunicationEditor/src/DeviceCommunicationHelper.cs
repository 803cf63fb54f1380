// Written for this build: the device communication editor's own helper (not shipped): address and name checks, the device's features, scan information.
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class DeviceCommunicationHelper
    {
        internal const string TS_USERMANAGEMENT_RIGHTS = "online\\user_management\\access_rights_supported";
        internal const string TS_SYNCFILES = "online\\sync_files_supported";
        internal const string TS_BACKUPRESTORE = "online\\backup_restore_supported";

        static bool GetDeviceFeature(IDeviceObject device, string stPath, bool bDefault)
        {
            if (device == null || device.DeviceIdentification == null)
                return false;
            ITargetSettingsManager mgr = APEnvironment.TargetSettingsMgr;
            ITargetSettings settings = mgr?.Settings?.GetTargetSettingsById(device.DeviceIdentification);
            return settings == null ? bDefault : settings.GetBoolValue(stPath, bDefault);
        }

        /// <summary>Whether the device's target settings let users be given access rights (on unless switched off).</summary>
        internal static bool ShowAccessRightsPage(IDeviceObject device)
        {
            return GetDeviceFeature(device, TS_USERMANAGEMENT_RIGHTS, true);
        }

        /// <summary>Whether the device's target settings name synchronized files (off unless switched on).</summary>
        internal static bool SupportsSyncFiles(IDeviceObject device)
        {
            return GetDeviceFeature(device, TS_SYNCFILES, false);
        }

        /// <summary>Whether the device's target settings name backup and restore (off unless switched on).</summary>
        internal static bool SupportsBackupAndRestore(IDeviceObject device)
        {
            return GetDeviceFeature(device, TS_BACKUPRESTORE, false);
        }

        /// <summary>No identification overrides the device's own in this build (the device object holds none).</summary>
        internal static IDeviceIdentification GetOverridenDeviceIdentification(IDeviceObject device)
        {
            return null;
        }

        /// <summary>
        /// Whether the device found matches the device of the project: same type and id (the version may differ when
        /// bIgnoreVersion). The message names both when they differ.
        /// </summary>
        internal static bool CheckDeviceIdent(IDeviceIdentification toFind, IDeviceIdentification found, bool bIgnoreVersion, out string stMessage)
        {
            stMessage = string.Empty;
            if (toFind == null || found == null)
                return true;
            bool bOk = toFind.Type == found.Type && string.Equals(toFind.Id, found.Id, StringComparison.OrdinalIgnoreCase)
                && (bIgnoreVersion || toFind.Version == found.Version);
            if (!bOk)
                stMessage = string.Format(Strings.ErrorTargetIdMismatch, toFind.Type, toFind.Id, found.Type, found.Id);
            return bOk;
        }

        /// <summary>An IPv4 address, optionally with ":port" (the port defaults to the gateway's TCP port).</summary>
        internal static bool IsValidIPAddress(string stText, out IPAddress ip, out ushort usPort)
        {
            ip = null;
            usPort = DeviceCommunicationEditor.TCP_PORT;
            if (string.IsNullOrEmpty(stText))
                return false;
            string stAddr = stText.Trim();
            int iColon = stAddr.IndexOf(':');
            if (iColon >= 0)
            {
                if (!ushort.TryParse(stAddr.Substring(iColon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out usPort) || usPort == 0)
                    return false;
                stAddr = stAddr.Substring(0, iColon);
            }
            string[] parts = stAddr.Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string part in parts)
            {
                byte b;
                if (part.Length == 0 || part.Length > 3 || !byte.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out b))
                    return false;
            }
            return IPAddress.TryParse(stAddr, out ip);
        }

        /// <summary>A node name: letters, digits, '-', '_' and '.', at most MAX_NODEADDR_LEN*4 characters, not starting with a digit-only group.</summary>
        internal static bool IsValidName(string stText)
        {
            return !string.IsNullOrEmpty(stText) && stText.Length <= 64 && Regex.IsMatch(stText, "^[A-Za-z_][A-Za-z0-9_.-]*$");
        }

        /// <summary>A system address: groups of 4 hex digits separated by '.', optionally in brackets ("[0001.ABCD]").</summary>
        internal static bool IsValidSystemAddress(string stText)
        {
            if (string.IsNullOrEmpty(stText))
                return false;
            string st = stText;
            if (st.StartsWith("[") && st.EndsWith("]"))
                st = st.Substring(1, st.Length - 2);
            return st.Length <= DeviceCommunicationEditor.MAX_NODEADDR_LEN * 4 && Regex.IsMatch(st, "^[0-9A-Fa-f]{1,4}(\\.[0-9A-Fa-f]{1,4})*$");
        }

        /// <summary>Writes the scan information and the tracking mode into the device's communication settings.</summary>
        internal static void UpdateScanInfoAndTrackingMode(LocalScanInfo scaninfo, IDeviceObject device, DeviceTrackingMode mode, bool bSetTrackingMode)
        {
            var settings = device?.CommunicationSettings as ICommunicationSettings5;
            if (settings == null)
                return;
            if (bSetTrackingMode)
                settings.TrackingMode = mode;
            if (scaninfo != null)
            {
                // The settings hold their scan information (none: the device keeps no scan information).
                IScanInformation target = settings.ScanInformation;
                if (target == null)
                    return;
                target.DeviceName = scaninfo.DeviceName;
                target.IPAddressAndPort = scaninfo.IPAddressAndPort;
                target.TargetID = scaninfo.TargetID;
                target.TargetName = scaninfo.TargetName;
                target.TargetType = scaninfo.TargetType;
                target.TargetVendor = scaninfo.TargetVendor;
                target.TargetVersion = scaninfo.TargetVersion;
            }
        }
    }
}
