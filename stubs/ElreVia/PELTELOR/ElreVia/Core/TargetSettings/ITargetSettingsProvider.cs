// Stand-in of the host (IDE core) type ITargetSettingsProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>Gives the target settings by their paths (a system instance).</summary>
    public interface ITargetSettingsProvider
    {
        /// <summary>The setting of that path (sections separated by a backslash).</summary>
        IRegisteredTargetSetting GetSetting(string stPath);
    }
}
