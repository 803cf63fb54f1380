// Stand-in of the host (IDE core) type ContextMenuFilterCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public delegate bool ContextMenuFilterCallback(System.Guid commandGuid);
}
