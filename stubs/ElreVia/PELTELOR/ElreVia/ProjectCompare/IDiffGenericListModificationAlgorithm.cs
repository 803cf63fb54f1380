// Stand-in of the host (IDE core) type IDiffGenericListModificationAlgorithm: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Works out the new content of a list from its taken-over insertions and deletions. (Members are added as parts need them.)</summary>
    public interface IDiffGenericListModificationAlgorithm
    {
    }
}
