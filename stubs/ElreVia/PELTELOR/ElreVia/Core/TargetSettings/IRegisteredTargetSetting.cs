// Stand-in of the host (IDE core) type IRegisteredTargetSetting: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>A target setting (e.g. "memory-layout\stack-alignment") whose value a device description gives.</summary>
    public interface IRegisteredTargetSetting
    {
        /// <summary>The path of the setting (sections separated by a backslash).</summary>
        string Path { get; }

        /// <summary>The setting's value in the target settings of a device description.</summary>
        bool GetBoolValue(ITargetSettings settings);

        /// <summary>The setting's value as a number (0 when the settings give none).</summary>
        int GetIntValue(ITargetSettings settings);

        /// <summary>The setting's value as text (empty when the settings give none).</summary>
        string GetStringValue(ITargetSettings settings);
    }
}
