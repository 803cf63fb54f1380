/*
 * Looks up three registered target settings through the target settings provider from
 * APEnvironment, by their paths under runtime_features: the application count limit, a fixed
 * application name and a device-application disable flag.
 */
namespace PelreLin.FenlaRex.Project
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.TargetSettings;

    /// <summary>
    /// Provides access to local target settings
    /// </summary>
    [TypeGuid("{490AABF3-AB70-4FF6-8607-CD09C99DD1DB}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        #region Public methods
        /// <summary>
        /// Each access fetches the setting from the provider again; callers then read a per-device
        /// value by passing that device's target settings, as with GetIntValue and GetStringValue.
        /// </summary>
        internal static IRegisteredTargetSetting MaxNumberOfApps => APEnvironment.TargetSettingsProvider.GetSetting(MAX_NUMBER_OF_APPS_SETTING_NAME);

        internal static IRegisteredTargetSetting FixedAppName => APEnvironment.TargetSettingsProvider.GetSetting(FIXED_APP_NAME_SETTING_NAME);

        internal static IRegisteredTargetSetting DeviceApplicationDisabled => APEnvironment.TargetSettingsProvider.GetSetting(DISABLE_DEVICE_APPLICATION_SETTING_NAME);
        #endregion

        #region Private constants
        private const string MAX_NUMBER_OF_APPS_SETTING_NAME = "runtime_features\\max_number_of_apps";

        private const string FIXED_APP_NAME_SETTING_NAME = "runtime_features\\fixed_app_name";

        private const string DISABLE_DEVICE_APPLICATION_SETTING_NAME = "runtime_features\\disable_device_application";
        #endregion
    }
}
