/*
 * Registers one target setting with the target settings manager and reads its value for a given
 * device. Registration happens inside a Lazy on the first read, and the resulting handles are kept
 * in a dictionary keyed by path. Each read combines the registered handle with the target settings
 * found for the device identification.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace Protocols
{
    [TypeGuid("{61c141d7-e388-4f29-b404-6c7077822b68}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        private static readonly Lazy<TargetSettings> Settings = new Lazy<TargetSettings>(() =>
        {
            var localSettings = new TargetSettings();
            var mgr = AP.TargetSettingsMgr;

            // The path is registered with default false. ShouldInstallGvlModuleDiagnostics must
            // pass the identical string, or the dictionary lookup in GetValue fails.
            ck("mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics", false);

            void ck(string path, object defaultValue)
            {
                // Stores the registration handle returned by the manager under its path.
                // Registering the same path twice here would make Dictionary.Add throw
                // ArgumentException.
                localSettings.Add(path, mgr.RegisterSetting(path, defaultValue, string.Empty, string.Empty, null, null));
            }

            return localSettings;
        });

        internal static bool ShouldInstallGvlModuleDiagnostics(IDeviceIdentification deviceIdentification)
        {
            return GetBoolValue(deviceIdentification, "mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics");
        }

        internal static bool GetBoolValue(IDeviceIdentification deviceIdentification, string path)
        {
            return GetValue(deviceIdentification, path, (reg, ts) => reg.GetBoolValue(ts));
        }

        internal static TValue GetValue<TValue>(IDeviceIdentification deviceIdentification, string path, Func<IRegisteredTargetSetting, ITargetSettings, TValue> getValue)
        {
            // The first call here triggers registration. An unregistered path throws
            // KeyNotFoundException from the indexer.
            var reg = Settings.Value[path];
            // Target settings are looked up on every call by device identification, so one
            // registration can yield different values for different devices.
            var ts = AP.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);

            var value = getValue(reg, ts);
            return value;
        }

        private class TargetSettings : Dictionary<string, IRegisteredTargetSetting>
        { }
    }
}
