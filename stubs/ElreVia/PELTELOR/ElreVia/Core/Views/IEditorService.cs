// Stand-in of the host (IDE core) type IEditorService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The host's service around the open editors.</summary>
    public interface IEditorService
    {
    }
}
