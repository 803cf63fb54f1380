// Stand-in of the host (IDE core) type IOnlineApplicationObject5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject5 : IOnlineApplicationObject
    {
        IBootApplicationSettings BootApplicationSettings { get; }
    }
}
