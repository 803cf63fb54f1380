// Stand-in of the host (IDE core) type IDiffGenericComparisonResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The differences the generic diff found, by kind.</summary>
    public interface IDiffGenericComparisonResult
    {
        int Modifications { get; }

        int Deletions { get; }

        int Insertions { get; }
    }
}
