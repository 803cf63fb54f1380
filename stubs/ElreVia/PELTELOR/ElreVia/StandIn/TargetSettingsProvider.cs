// Stand-in of the host (IDE core) type TargetSettingsProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The target settings of the stand-in host: one setting object per path, registered at first request.</summary>
    [TypeGuid("{8D2B4F61-3C7E-4A09-B5D1-6E9F0A2C7B34}")]
    [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
    public class TargetSettingsProvider : ITargetSettingsProvider
    {
        readonly Dictionary<string, RegisteredTargetSetting> _settings = new Dictionary<string, RegisteredTargetSetting>(StringComparer.OrdinalIgnoreCase);

        public IRegisteredTargetSetting GetSetting(string stPath)
        {
            if (string.IsNullOrEmpty(stPath))
                throw new ArgumentNullException("stPath");
            lock (_settings)
            {
                RegisteredTargetSetting setting;
                if (!_settings.TryGetValue(stPath, out setting))
                {
                    setting = new RegisteredTargetSetting(stPath);
                    _settings.Add(stPath, setting);
                }
                return setting;
            }
        }
    }
}
