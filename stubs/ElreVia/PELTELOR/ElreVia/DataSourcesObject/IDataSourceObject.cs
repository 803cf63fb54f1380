// Stand-in of the host (IDE core) type IDataSourceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>A data source of the data sources manager.</summary>
    public interface IDataSourceObject
    {
        IDataSourcePositionHelper SourcePositionHelper { get; }
    }
}
