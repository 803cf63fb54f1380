// Stand-in of the host (IDE core) type IOnlineDevice23: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Newest face of an online device (no members of its own are used yet).</summary>
    public interface IOnlineDevice23 : IOnlineDevice22, IOnlineDevice16
    {
    }
}
