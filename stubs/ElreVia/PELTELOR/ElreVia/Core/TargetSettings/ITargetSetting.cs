// Stand-in of the host (IDE core) type ITargetSetting: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>A setting of target settings.</summary>
    public interface ITargetSetting
    {
        string Name { get; }
        
        /// <summary>The setting's value as the device description gives it.</summary>
        object DefaultValue { get; }

        /// <summary>The setting's value (the device description's, unless it was changed).</summary>
        object Value { get; }
    }
}
