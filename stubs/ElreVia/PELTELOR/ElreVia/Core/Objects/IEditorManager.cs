// Stand-in of the host (IDE core) type IEditorManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Knows the open editors (the engine's editor manager).</summary>
    public interface IEditorManager
    {
        IEditor[] GetEditors();
    }
}
