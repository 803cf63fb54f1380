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

        public string Path { get; }

        /// <summary>
        /// The stand-in host installs no device descriptions, so no settings give a value: the
        /// default (false) is returned.
        /// </summary>
        public bool GetBoolValue(ITargetSettings settings)
        {
            return false;
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
