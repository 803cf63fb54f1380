// Stand-in of the host (IDE core) type IOnlineVarRef2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A monitored variable of an online application, second version (the watches the online manager makes are of it).</summary>
    public interface IOnlineVarRef2 : IOnlineVarRef
    {
    }
}
