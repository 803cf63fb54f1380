// Stand-in of the host (IDE core) type IHasCommittableChanges: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view that holds changes for a project that are written into it on request. (Members are added as parts need them.)</summary>
    public interface IHasCommittableChanges
    {
    }
}
