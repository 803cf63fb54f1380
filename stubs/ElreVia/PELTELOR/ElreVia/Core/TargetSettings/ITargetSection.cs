// Stand-in of the host (IDE core) type ITargetSection: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>A section of target settings: its sub-sections and its settings.</summary>
    public interface ITargetSection
    {
        string Name { get; }
        
        ITargetSectionList SubSections { get; }
        
        /// <summary>The settings directly in the section.</summary>
        ITargetSettingList Settings { get; }
    }
}
