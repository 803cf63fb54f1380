/*
 * Declares bool-returning setters for the IP address, subnet mask, default gateway and adjust-OS
 * value, plus getters with out results for the interface name, the adjust-OS value and named
 * parameters.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    public interface IEIPSettingsHelper
    {
        bool SetIPAddress(string address);

        bool SetSubnetMask(string address);

        bool SetDefaultGateway(string address);

        bool SetAdjustOS(string value);

        bool GetInterfaceName(out string interfaceName);

        bool GetAdjustOS(out string value);

        bool GetParamValue(string paraName, out string value);
    }
}
