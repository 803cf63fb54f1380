// Stand-in of the host (IDE core) type TargetSettingsManager: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The target settings manager of the stand-in host (a system instance). The stand-in installs no
    /// device descriptions, so no device has target settings.
    /// </summary>
    [TypeGuid("{E2B6F9A3-4C1D-4B87-9F25-8A0D6C3E1B74}")]
    [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
    public class TargetSettingsManager : ITargetSettingsManager, ITargetSettingsList
    {
        public ITargetSettingsList Settings
        {
            get { return this; }
        }

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId)
        {
            return null;
        }
    }
}
