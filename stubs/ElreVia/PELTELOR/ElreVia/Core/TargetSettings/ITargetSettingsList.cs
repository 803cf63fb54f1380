// Stand-in of the host (IDE core) type ITargetSettingsList: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>The target settings of the installed device descriptions.</summary>
    public interface ITargetSettingsList
    {
        /// <summary>The settings of the device description, or null when none is installed.</summary>
        ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId);
    }
}
