// Stand-in of the host (IDE core) type IFeatureGroupProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>A group of feature settings (found by the host by its type guid).</summary>
    public interface IFeatureGroupProvider
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }
    }
}
