// Stand-in of the host (IDE core) type IEditorBasedFindReplace: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>An editor whose text the find and replace commands search themselves.</summary>
    public interface IEditorBasedFindReplace
    {
    }
}
