// Stand-in of the host (IDE core) type OnlineEventCause: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online operation an online scout reports.</summary>
    public enum OnlineEventCause
    {
        BeforeLogin,
        BeforeScout,
        Exit,
    }
}
