/*
 * Declares try-style reads of PLC network settings, keyed either by interface name or by port
 * index, covering interfaces, IP address, subnet mask, gateway, gateway enable and IP setting
 * mode. It also declares checks for controller support and for whether two devices are
 * convertible.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    public interface IPLCIPSettingsHelper
    {
        bool TryGetInterfaces(out IList<string> interfaces);

        bool TryGetInterfaces(int portCount, out IList<string> interfaces);

        /// <summary>
        /// Addresses are returned as raw byte arrays, not strings, and every port-indexed read
        /// mirrors this shape.
        /// </summary>
        bool TryGetIPAddress(string targetInterfaceName, out byte[] address);

        bool TryGetIPAddress(int portIndex, out byte[] address);

        bool IsSupportController(IDeviceIdentification deviceId);

        bool AreConvertableDevices(IDeviceIdentification oldDeviceId, IDeviceIdentification newDeviceId);

        /// <summary>
        /// SharedDNS is a plain property rather than a try-style read.
        /// </summary>
        bool SharedDNS { get; }

        bool TryGetPortCount(out int portCount);

        bool TryGetIPSettingMode(int portIndex, out int ipMode);

        bool TryGetSubnetMask(int portIndex, out byte[] address);

        bool TryGetEnableGateway(int portIndex, out bool enableGateway);

        bool TryGetDefaultGateway(int portIndex, out byte[] address);
    }
}
