/*
 * Reads IP settings through EIPDDFWrapper, generating interface names from the port index instead
 * of reading them from the device. TryGetIPAddress(string) scans ports 1..PortCount for the
 * generated name without any port-group check. The overrides strip spaces before address parsing
 * and shift the port index for key lookups.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class AX8PLCIPSettingsHelper : PLCIPSettingsHelper
    {
        internal AX8PLCIPSettingsHelper(IDeviceObject devObject) : base(devObject)
        {
            this.DDFWrapper = new EIPDDFWrapper(devObject as IDeviceObject5);
        }

        #region public methods
        public override bool GetInterfaceName(int portIndex, out string interfaceName)
        {
            interfaceName = string.Empty;
            if (null == this.DevObject)
                return false;

            // Formats the resource with the port index as its argument, so it fails only when no
            // device object exists.
            interfaceName = string.Format(CultureInfo.InvariantCulture, Resource.IPSETTINGS_GLAN_INTERFACE_NAME, portIndex);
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

            for (var i = 1; i <= portCount; i++)
            {
                // The first port whose generated name matches case-insensitively wins. Because
                // names come from the index, the outcome depends on PortCount and the format
                // string rather than on the device's own name values.
                if (!this.GetInterfaceName(i, out string interfaceName)
                    || !interfaceName.Equals(targetInterfaceName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                return this.TryGetIPAddress(i, out address);
            }

            return false;
        }
        #endregion
        #region protected methods
        protected override Dictionary<IPSettingMode, string> GetIpModes()
        {
            return new Dictionary<IPSettingMode, string>()
            {
                { IPSettingMode.STATIC, Resource.IPSETTINGS_STATIC },
                { IPSettingMode.DHCP, Resource.IPSETTINGS_DHCP },
            };
        }

        protected override byte[] UnpackIP(string ipAddress)
        {
            ipAddress = ipAddress.Replace(" ", "");
            return base.UnpackIP(ipAddress);
        }

        protected override Tuple<string, int> GetIdKeyPairInfo(int portIndex)
        {
            // Shifts to a zero-based index, so port 1 maps to 0.
            return this.GetPortIndexKeyPairInfo(portIndex -1);
        }

        protected internal override bool SupportRefreshIP()
        {
            // Refresh is offered only when the RefreshIP parameter exists, can be read and parses
            // as true; any failure means no refresh.
            return (TryGetRefreshIP(out bool canRefresh) && canRefresh);
        }
        #endregion
        #region private methods
        private bool TryGetRefreshIP(out bool canRefresh)
        {
            canRefresh = false;
            Core.Interface.DDFWrapper.IDDFWrapperParameter param = this.DDFWrapper.GetParameter(this.DDFWrapper.RefreshIP);
            if (param == null)
            {
                return false;
            }

            if (!param.GetValue(this.DevObject, out string valStr))
            {
                return false;
            }

            return bool.TryParse(valStr, out canRefresh);
        }
        #endregion
    }
}
