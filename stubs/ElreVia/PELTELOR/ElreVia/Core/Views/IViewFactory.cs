// Stand-in of the host (IDE core) type IViewFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Creates a view; found by its [TypeGuid]. Implemented by many parts: a member added here must be in every implementer.</summary>
    public interface IViewFactory
    {
        IView Create();
    }
}
