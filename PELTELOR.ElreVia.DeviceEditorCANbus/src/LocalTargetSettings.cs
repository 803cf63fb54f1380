// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (the target settings it reads).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The target settings of the controller that the CAN bus editor reads.</summary>
    internal static class LocalTargetSettings
    {
        /// <summary>Whether a CANopen slave may only be updated to another version of the same device.</summary>
        internal static IRegisteredTargetSetting UpdateOnlyDeviceVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("networkconfiguration\\canopen\\update-only-device-version"); }
        }
    }
}
