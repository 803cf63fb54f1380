// Stand-in of the host (IDE core) type IProviderSettingsControlWithPositionHandling: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    /// <summary>A settings page that can show the setting a message position refers to.</summary>
    public interface IProviderSettingsControlWithPositionHandling : IProviderSettingsControl
    {
        void Select(long nPosition, int nLength);
    }
}
