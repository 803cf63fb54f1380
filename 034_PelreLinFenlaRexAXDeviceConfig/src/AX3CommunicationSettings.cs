/*
 * Reads static IP settings for each usable port of an AX3 or AXC controller and returns them keyed
 * by interface name. The PLC IP settings helper it reads from is obtained by the base class
 * constructor.
 */
using System.Collections.Generic;
using System.Security.Policy;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.Core.Utilities;
using Group = PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers.Group;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class AX3CommunicationSettings : AXCommunicationSettings
    {
        internal AX3CommunicationSettings(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject,
            PELTELOR.ElreVia.Core.Online.IOnlineManager14 onlineMgr = null,
            IProjectStructureHelper psHelper = null,
            IDeviceObjectHelper deviceObjHelper = null,
            IDataElementHelper elementHelper = null) : base(deviceObject, onlineMgr, psHelper, deviceObjHelper, elementHelper)
        {
        }

        public override IDictionary<string, IpSettings> GetIpSettings()
        {
            Dictionary<string, IpSettings> ipSettingsTbl = new Dictionary<string, IpSettings>();
            int portCount;
            // Without a port count nothing is read, so callers get an empty dictionary rather than
            // null.
            if (!this.IPSettingsHelper.TryGetPortCount(out portCount)) return ipSettingsTbl;
            // Groups are fetched once and reused for the validity check of every port.
            var groups = this.IPSettingsHelper.GetGroups();
            // Ports are numbered from 1 to portCount inclusive, so a count of 3 visits ports 1, 2
            // and 3.
            for (int portIndex = 1; portIndex <= portCount; ++portIndex)
            {
                // A port that fails any check or read is skipped, and the remaining ports are
                // still processed.
                if (!this.IPSettingsHelper.IsValid(groups, portIndex))
                    continue;
                string interfaceName;
                if (!this.IPSettingsHelper.GetInterfaceName(portIndex, out interfaceName))
                    continue;
                byte[] ip;
                byte[] subnetMask;
                if (!this.IPSettingsHelper.TryGetIPAddress(portIndex, out ip)) continue;
                if (!this.IPSettingsHelper.TryGetSubnetMask(portIndex, out subnetMask)) continue;
                // The mode is fixed to Static here. Dictionary.Add throws if two ports report the
                // same interface name.
                ipSettingsTbl.Add(interfaceName, new IpSettings(IpMode.Static, ip, subnetMask));
            }

            return ipSettingsTbl;
        }
    }
}
