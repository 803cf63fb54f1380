// Stand-in of the host (IDE core) type IHasDocumentation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object type whose documentation is kept in a documentation property.</summary>
    public interface IHasDocumentation
    {
    }
}
