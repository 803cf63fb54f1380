namespace CodeBase.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.TargetSettings;

    /// <summary>
    /// Contains the extension methods for <see cref="ITargetSettingsManager"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
    public static class TargetSettingsManagerExtension
    {
        /// <summary>
        /// Resolved on every access, so each call asks the component manager again instead of
        /// caching a provider.
        /// </summary>
        private static ITargetSettingsProvider TargetSettingsProvider => ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();

        /// <summary>
        /// Gets an integer setting value of the <see cref="ITargetSettings"/>.
        /// </summary>
        /// <param name="deviceSettings">The target settings.</param>
        /// <param name="path">The path of the setting.</param>
        /// <param name="defaultValue">The default value of the setting.</param>
        /// <returns>The integer value of the specified setting value.</returns>
        public static int GetSettingValue(this ITargetSettings deviceSettings, string path, int defaultValue)
        {
            // The setting is registered with the given default before it is read, so a device
            // without the entry yields defaultValue.
            return ((ITargetSettingsManager2)SystemInstances.TargetSettingsMgr).RegisterSetting(path, defaultValue, null, null, null, null).GetIntValue(deviceSettings);
        }

        /// <summary>
        /// Gets an boolean setting value of the <see cref="ITargetSettings"/>.
        /// </summary>
        /// <param name="deviceSettings">The target settings.</param>
        /// <param name="path">The path of the setting.</param>
        /// <param name="defaultValue">The default value of the setting.</param>
        /// <returns>The boolean value of the specified setting value.</returns>
        public static bool GetSettingValue(this ITargetSettings deviceSettings, string path, bool defaultValue)
        {
            return ((ITargetSettingsManager2)SystemInstances.TargetSettingsMgr).RegisterSetting(path, defaultValue, null, null, null, null).GetBoolValue(deviceSettings);
        }

        /// <summary>
        /// Gets the boolean setting value from a predefined setting value description.
        /// </summary>
        /// <param name="targetSettingsMgr">The target settings manager.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="path">The path of the setting.</param>
        /// <returns>The boolean value of the specified setting value.</returns>
        [Obsolete("Old API. Use GetSettingBooleanValueFrom()")]
        public static bool GetSettingBooleanValue(this ITargetSettingsManager targetSettingsMgr, int projectHandle, string path)
        {
            // The device is found from the project handle, not from a given object, so the PLC
            // device is resolved for the whole project.
            var deviceIdentification = DeviceHelper.GetPlcDeviceIdentification(projectHandle);
            var targetSettings = targetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
            // The setting must already be known to the provider; unlike GetSettingValue, no
            // default is registered here.
            return TargetSettingsProvider.GetSetting(path).GetBoolValue(targetSettings);
        }

        /// <summary>
        /// Gets the boolean setting value from a predefined setting value description.
        /// </summary>
        /// <param name="targetSettingsMgr">The target settings manager.</param>
        /// <param name="referenceStub">The reference stub.</param>
        /// <param name="path">The path of the setting.</param>
        /// <returns>The boolean value of the specified setting value.</returns>
        public static bool GetSettingBooleanValueFrom(this ITargetSettingsManager targetSettingsMgr, IMetaObjectStub referenceStub, string path)
        {
            // The device is resolved from the stub, so the setting is read for the PLC that owns
            // that object.
            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(referenceStub);
            var targetSettings = targetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
            return TargetSettingsProvider.GetSetting(path).GetBoolValue(targetSettings);
        }
    }
}
