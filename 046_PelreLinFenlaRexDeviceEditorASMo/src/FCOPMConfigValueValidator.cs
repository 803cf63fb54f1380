/*
 * Gives the base validator an FCOPMConfigParser and a device test that accepts only devices the
 * shared config data matches to "AS_FCOPM".
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    [TypeGuid("{421AC858-4A72-4E21-BEC4-878D01E4B84C}")]
    class FCOPMConfigValueValidator : BaseConfigValueValidator
    {
        protected override BaseConfigParser InitConfigParser(ConnectorEditorObjectProvider objectProvider)
        {
            // The parser is built from the provider the base hands in, and its second constructor
            // argument is left null.
            return new FCOPMConfigParser(objectProvider, null);
        }
        protected override bool IsTargetDevice(IDeviceIdentification id)
        {
            return EditorConfigData.Instance.ConfigData.CanMatchDevice(id, "AS_FCOPM");
        }
    }
}
