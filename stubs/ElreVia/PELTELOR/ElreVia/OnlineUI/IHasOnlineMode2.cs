// Stand-in of the host (IDE core) type IHasOnlineMode2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>Second version: a view that is only told about the online state and does not switch it.</summary>
    public interface IHasOnlineMode2 : IHasOnlineMode
    {
        bool NotifyOnly();
    }
}
