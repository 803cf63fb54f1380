// Stand-in of the host (IDE core) type IDataSourcePositionHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>Maps the position ids of a data source's messages to its settings.</summary>
    public interface IDataSourcePositionHelper
    {
        DataSourcePositionInfo GetPositionInfo(long lPositionId);
    }
}
