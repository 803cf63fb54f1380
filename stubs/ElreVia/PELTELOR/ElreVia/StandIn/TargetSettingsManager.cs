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
    public class TargetSettingsManager : ITargetSettingsManager2, ITargetSettingsList
    {
        /// <summary>Registers a setting by its path with the value it has where a device description gives none.</summary>
        public IRegisteredTargetSetting RegisterSetting(string stPath, object defaultValue, string stDescription, string stCategory, object minValue, object maxValue)
        {
            return new RegisteredTargetSetting(stPath, defaultValue);
        }

        public ITargetSettingsList Settings
        {
            get { return this; }
        }

        readonly System.Collections.Generic.Dictionary<string, TargetSettings> _settings = new System.Collections.Generic.Dictionary<string, TargetSettings>();

        /// <summary>The settings of the device description; null when none were given (the stand-in reads no device descriptions).</summary>
        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId)
        {
            TargetSettings settings;
            lock (_settings)
                return deviceId != null && _settings.TryGetValue(Key(deviceId), out settings) ? settings : null;
        }

        /// <summary>The settings of a device description, made empty when it has none yet.</summary>
        public TargetSettings GetOrAddTargetSettings(IDeviceIdentification deviceId)
        {
            lock (_settings)
            {
                TargetSettings settings;
                if (!_settings.TryGetValue(Key(deviceId), out settings))
                    _settings.Add(Key(deviceId), settings = new TargetSettings());
                return settings;
            }
        }

        /// <summary>The stand-in keeps the target settings its callers set, in memory; it reads none from the descriptions, so there is nothing to read again.</summary>
        public void Reload()
        {
        }

        static string Key(IDeviceIdentification deviceId)
        {
            return deviceId.Type + "|" + deviceId.Id + "|" + deviceId.Version;
        }
    }
}
