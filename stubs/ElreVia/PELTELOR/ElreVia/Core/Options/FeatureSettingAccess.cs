// Stand-in of the host (IDE core) type FeatureSettingAccess: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>Who may change a feature setting.</summary>
    public enum FeatureSettingAccess
    {
        Normal,
        User,
        /// <summary>The access the setting has unless it is restricted (the name the input assistant, 179, uses).</summary>
        Default = Normal
    }
}
