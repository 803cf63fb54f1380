// Stand-in of the host (IDE core) type DataSourceObjectPositionIdMappingId: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>Which setting of a data source a message position refers to.</summary>
    public enum DataSourceObjectPositionIdMappingId
    {
        None,
        DynamicConfigVariable
    }
}
