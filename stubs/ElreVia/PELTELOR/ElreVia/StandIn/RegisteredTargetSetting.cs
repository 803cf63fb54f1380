// Stand-in of the host (IDE core) type RegisteredTargetSetting: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A target setting of the stand-in host, known by its path.</summary>
    internal class RegisteredTargetSetting : IRegisteredTargetSetting
    {
        public RegisteredTargetSetting(string stPath)
        {
            Path = stPath;
        }

        /// <summary>A setting registered with the value it has where a device description gives none.</summary>
        public RegisteredTargetSetting(string stPath, object defaultValue)
            : this(stPath)
        {
            DefaultValue = defaultValue;
        }

        public string Path { get; }

        /// <summary>The value where the device description gives none (null: false, 0 or empty).</summary>
        public object DefaultValue { get; }

        /// <summary>
        /// The stand-in host installs no device descriptions, so no settings give a value: the
        /// default (false) is returned.
        /// </summary>
        /// <summary>The value the device description's settings give; false without one.</summary>
        public bool GetBoolValue(ITargetSettings settings)
        {
            var targetSettings = settings as TargetSettings;
            string stValue;
            bool bValue;
            if (targetSettings == null || !targetSettings.TryGetValue(Path, out stValue))
                return DefaultValue is bool && (bool)DefaultValue;
            return bool.TryParse(stValue, out bValue) && bValue;
        }

        /// <summary>The value the device description's settings give; 0 without one.</summary>
        public int GetIntValue(ITargetSettings settings)
        {
            var targetSettings = settings as TargetSettings;
            string stValue;
            int nValue;
            return targetSettings != null && targetSettings.TryGetValue(Path, out stValue) && int.TryParse(stValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out nValue) ? nValue : 0;
        }

        /// <summary>The value the device description's settings give; empty without one.</summary>
        public string GetStringValue(ITargetSettings settings)
        {
            var targetSettings = settings as TargetSettings;
            string stValue;
            return targetSettings != null && targetSettings.TryGetValue(Path, out stValue) ? stValue : string.Empty;
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
