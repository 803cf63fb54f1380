// Stand-in of the host (IDE core) type IProviderSettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    /// <summary>The settings a data source provider keeps in its data source.</summary>
    public interface IProviderSettings
    {
    }
}
