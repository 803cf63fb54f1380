// Stand-in of the host (IDE core) type IFeatureSettingsManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>Reads the feature settings (a system instance; the stand-in host has none, so callers use their defaults).</summary>
    public interface IFeatureSettingsManager
    {
        bool GetFeatureSettingValue(string stGroupId, string stSettingId, bool bDefault);
    }
}
