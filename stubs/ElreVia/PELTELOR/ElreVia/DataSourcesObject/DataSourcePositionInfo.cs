// Stand-in of the host (IDE core) type DataSourcePositionInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>What a position id of a data source refers to.</summary>
    public class DataSourcePositionInfo
    {
        public DataSourcePositionInfo(DataSourceObjectPositionIdMappingId mappingId)
        {
            MappingId = mappingId;
        }

        public DataSourceObjectPositionIdMappingId MappingId { get; }
    }
}
