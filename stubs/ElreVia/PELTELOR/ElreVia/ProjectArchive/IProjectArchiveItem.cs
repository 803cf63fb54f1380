// Stand-in of the host (IDE core) type IProjectArchiveItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>One item of a project archive: its category and its id within the category.</summary>
    public interface IProjectArchiveItem
    {
        IProjectArchiveCategory Category { get; }

        string Id { get; }
    }
}
