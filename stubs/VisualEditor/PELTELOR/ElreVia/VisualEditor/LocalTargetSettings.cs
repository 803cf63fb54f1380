// Stand-in half of the host's visual editor plug-in (type LocalTargetSettings): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The target settings the visual editor reads.</summary>
    [TypeGuid("{3E8C51A7-6B02-4D9F-9F41-A7D2C58E0B14}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>Whether the controller orders bytes big-endian.</summary>
        internal static IRegisteredTargetSetting MotorolaByteOrder
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER); }
        }
    }
}
