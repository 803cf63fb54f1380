// Stand-in of the host (IDE core) type IModelessEditorViewFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Creates editor views that open beside the others (not as a dialog).</summary>
    public interface IModelessEditorViewFactory : IEditorViewFactory
    {
    }
}
