/*
 * Builds the IP settings table for an AX8 controller by reading the mode, address and subnet mask
 * of each port through the base class's PLC IP settings helper. Each entry is named by its port
 * number.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class AX8CommunicationSettings : AXCommunicationSettings
    {
        internal AX8CommunicationSettings(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject,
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
            // The loop bound is whatever count the helper writes to the out parameter.
            IPSettingsHelper.TryGetPortCount(out portCount);
            for (int portIndex = 1; portIndex <= portCount; ++portIndex)
            {
                int modeIndex;
                IpMode mode;
                byte[] ip;
                byte[] subnetMask;
                // All four reads must succeed, in this order, or the port is left out. The mode
                // index becomes an IpMode by parsing its decimal text, so index 0 maps to the
                // member with value 0. Enum.TryParse also accepts numbers that no IpMode member
                // defines.
                if (        IPSettingsHelper.TryGetIPSettingMode(portIndex, out modeIndex)
                            && Enum.TryParse(modeIndex.ToString(), out mode)
                            && IPSettingsHelper.TryGetIPAddress(portIndex, out ip) 
                            && IPSettingsHelper.TryGetSubnetMask(portIndex, out subnetMask))
                    ipSettingsTbl.Add($"Ethernet {portIndex}", new IpSettings(mode, ip, subnetMask));
            }

            return ipSettingsTbl;
        }
    }
}
