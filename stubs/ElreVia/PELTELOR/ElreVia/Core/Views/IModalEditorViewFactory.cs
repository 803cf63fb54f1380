// Stand-in of the host (IDE core) type IModalEditorViewFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Creates editor views shown as dialogs of their own.</summary>
    public interface IModalEditorViewFactory
    {
        IModalEditorView Create();
    }
}
