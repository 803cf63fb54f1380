// Stand-in of the host (IDE core) type ITargetSettingsManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>The target settings manager (a system instance).</summary>
    public interface ITargetSettingsManager
    {
        ITargetSettingsList Settings { get; }

        /// <summary>Reads the target settings of the installed device descriptions again (after the repository changed).</summary>
        void Reload();
    }
}
