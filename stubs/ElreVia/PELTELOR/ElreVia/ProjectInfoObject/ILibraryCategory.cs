// Stand-in of the host (IDE core) type ILibraryCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>A library category of the project information (stored with the project's categories).</summary>
    public interface ILibraryCategory
    {
    }
}
