// Stand-in of the host (IDE core) type IEmbeddedDiffViewer3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An embedded diff viewer that tells whether it can take differences over at all.</summary>
    public interface IEmbeddedDiffViewer3 : IEmbeddedDiffViewer2
    {
        bool ReadOnly { get; }
    }
}
