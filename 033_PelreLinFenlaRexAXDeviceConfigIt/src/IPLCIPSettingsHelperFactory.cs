/*
 * Declares a factory for PLC IP settings config data and the Ethernet adapter info, plus PLC IP
 * and EIP settings helpers built for a given device object.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    public interface IPLCIPSettingsHelperFactory
    {
        IPLCIPSettingsConfigData GetPLCIPSettingsConfigData();

        IPLCIPSettingsHelper GetPLCIPSettingsHelper(IDeviceObject devObject);
        
        IDeviceObjectInfo GetEthernetAdapterInfo();

        IEIPSettingsHelper GetEIPSettingsHelper(IDeviceObject devObject);
    }
}
