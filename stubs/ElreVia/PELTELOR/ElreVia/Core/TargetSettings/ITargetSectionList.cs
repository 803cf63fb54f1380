// Stand-in of the host (IDE core) type ITargetSectionList: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>Sections of target settings by name.</summary>
    public interface ITargetSectionList
    {
        /// <summary>The section of that name, or null.</summary>
        ITargetSection this[string stName] { get; }
    }
}
