// Stand-in of the host (IDE core) type IStoreView: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Marks the view of the online store.</summary>
    public interface IStoreView
    {
    }
}
