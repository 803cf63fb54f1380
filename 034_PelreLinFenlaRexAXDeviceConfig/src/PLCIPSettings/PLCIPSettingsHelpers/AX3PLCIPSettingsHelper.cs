/*
 * Reads IP settings from the device through EIPDDFWrapper parameters indexed by port or group
 * number. It extends the base helper with gateway and DNS fields, interface names and port groups.
 * GetGroups builds Group objects, IsValid uses them to decide which ports carry their own address,
 * and TryGetIPAddress(string) walks ports 1..PortCount, skipping invalid ports, to find the
 * matching interface name.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using System.Linq;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class AX3PLCIPSettingsHelper : PLCIPSettingsHelper
    {
        internal AX3PLCIPSettingsHelper(IDeviceObject devObject) : base(devObject)
        {
            // A device object that isn't IDeviceObject5 becomes null here, and EIPDDFWrapper then
            // throws ArgumentNullException.
            this.DDFWrapper = new EIPDDFWrapper(devObject as IDeviceObject5);
        }

        #region public methods
        public override bool GetIPSetting(int portIndex, ref IPSetting ipSetting)
        {
            // Base fields are read first. A failure at any later step returns false, with the
            // fields read so far already stored in ipSetting.
            if (!base.GetIPSetting(portIndex, ref ipSetting))
                return false;
            if (!this.TryGetEnableGateway(portIndex, out ipSetting._enableGatewayDNS))
                return false;
            if (!this.GetDNSAuto(portIndex, out ipSetting._autoDNS))
                return false;
            if (!this.GetPrefferedDNS(portIndex, out ipSetting._preferredDNS))
                return false;
            if (!this.GetAlternateDNS(portIndex, out ipSetting._alternateDNS))
                return false;

            return true;
        }

        public override bool GetInterfaceName(int portIndex, out string interfaceName)
        {
            interfaceName = string.Empty;
            if (null == this.DevObject)
                return false;

            string valStr = null;
            if (!GetParamValue(this.DDFWrapper.InterfaceParamName, portIndex, out valStr))
                return false;

            // Strips surrounding single quotes, so 'abc' becomes abc.
            valStr = valStr.TrimStart('\'');
            interfaceName = valStr.TrimEnd('\'');
            return true;
        }

        public override IList<Group> GetGroups()
        {
            List<Group> groupInfoList = new List<Group>();
            if (null == this.DevObject)
                return groupInfoList;

            int groupCount = 0;
            if (!GetGroupCount(out groupCount))
                return groupInfoList;

            // Groups are numbered from 1. A group count of 0 or a failed count read yields an
            // empty list, and a failure partway returns the groups built so far.
            for (int index = 1; index <= groupCount; ++index)
            {
                Group groupInfo = new Group();

                if (!GetGroupEnableSwitch(index, out groupInfo._enableSwitch))
                    return groupInfoList;

                if (!GetGroupInfo(index, out groupInfo._ports))
                    return groupInfoList;

                groupInfoList.Add(groupInfo);
            }

            return groupInfoList;
        }

        public override bool IsValid(IList<Group> groups, int portIndex)
        {
            // With no groups, every port counts as valid.
            if (null == groups || !groups.Any())
            {
                return true;
            }

            foreach (var group in groups)
            {
                if (group.Ports.Any(port => port == portIndex))
                {
                    // A port inside a switched group is valid only as that group's first port; a
                    // port in no group is valid. Example: EnableSwitch true with Ports [1,2] makes
                    // port 1 valid and port 2 invalid. Only the first group containing the port is
                    // checked.
                    if (!group.EnableSwitch || group.Ports[0] == portIndex)
                    {
                        break;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Try to get port's IP address
        /// </summary>
        /// <param name="targetInterfaceName">target interface name</param>
        /// <param name="address">target port IP address</param>
        public override bool TryGetIPAddress(string targetInterfaceName, out byte[] address)
        {
            address = new byte[4];

            if (!this.TryGetPortCount(out int portCount))
            {
                return false;
            }

            var groups = this.GetGroups();
            for (var i = 1; i <= portCount; i++)
            {
                // Skips ports ruled out by their group, ports whose name can't be read, and
                // case-insensitive name mismatches; the first match returns that port's address.
                if (!this.IsValid(groups, i)
                    || !this.GetInterfaceName(i, out string interfaceName)
                    || !interfaceName.Equals(targetInterfaceName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                return this.TryGetIPAddress(i, out address);
            }

            return false;
        }

        protected override Dictionary<IPSettingMode, string> GetIpModes()
        {
            return new Dictionary<IPSettingMode, string>() { {IPSettingMode.STATIC, Resource.IPSETTINGS_STATIC} };
        }

        protected override Tuple<string, int> GetPathKeyPairInfo(int portIndex)
        {
            // Uses the port index unchanged, whereas AX8 shifts it down by one.
            return this.GetPortIndexKeyPairInfo(portIndex);
        }

        protected internal override bool SupportRefreshIP()
        {
            // Refresh is offered without consulting any device parameter.
            return true;
        }
        #endregion
        #region private methods
        private bool GetGroupCount(out int groupCount)
        {
            groupCount = 0;
            Core.Interface.DDFWrapper.IDDFWrapperParameter param = this.DDFWrapper.GetParameter(this.DDFWrapper.GroupCountParamName);
            if (param == null)
            {
                return false;
            }

            if (!param.GetValue(this.DevObject, out string valStr))
            {
                return false;
            }

            // Parses with the current culture. A missing parameter, a failed read or non-numeric
            // text returns false, with groupCount left at 0.
            return int.TryParse(valStr, out groupCount);
        }

        private bool GetGroupEnableSwitch(int groupIndex, out bool enableSwitch)
        {
            enableSwitch = false;
            if (!GetParamValue(this.DDFWrapper.SwitchParamName, groupIndex, out string valStr))
                return false;

            // bool.TryParse accepts only true or false, in any letter case.
            return bool.TryParse(valStr, out enableSwitch);
        }

        private bool GetGroupInfo(int groupIndex, out List<int> groupInfo)
        {
            groupInfo = new List<int>();
            if (null == this.DevObject)
                return false;

            if (!GetParamValue(this.DDFWrapper.GroupPortSetsParamName, groupIndex, out string valStr))
                return false;

            // Entries are comma-separated inside brackets, and the first entry is dropped: [3,1,2]
            // yields ports 1 and 2.
            valStr = valStr.TrimStart('[');
            valStr = valStr.TrimEnd(']');

            var ports = valStr.Split(',');
            for (int i = 0; i < ports.Length; ++i)
            {
                if (i == 0)
                {
                    continue;
                }

                // int.Parse throws on a non-numeric entry rather than returning false.
                groupInfo.Add(int.Parse(ports[i], CultureInfo.InvariantCulture));
            }

            return true;
        }
        #endregion
    }
}
