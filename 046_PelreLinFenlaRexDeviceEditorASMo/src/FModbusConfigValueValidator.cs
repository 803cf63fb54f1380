/*
 * Gives the base validator a Modbus parser and a device test that accepts devices the shared
 * config data matches to any of three entries.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    [TypeGuid("{AAD3BB76-7AFB-43BD-8022-D30422DF9F2C}")]
    class FModbusConfigValueValidator : BaseConfigValueValidator
    {
        protected override BaseConfigParser InitConfigParser(ConnectorEditorObjectProvider objectProvider)
        {
            // The cast throws InvalidCastException if the provider passed in does not implement
            // IDeviceObjectProvider.
            return new FModbusConfigParser((IDeviceObjectProvider)objectProvider);
        }
        protected override bool IsTargetDevice(IDeviceIdentification id)
        {
            // The checks stop at the first entry that matches.
            return EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_F232") 
                || EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_F422") 
                || EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_F485");
        }
    }
}
