// Stand-in of the host (IDE core) type OnlineChangeOption: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>How a login handles a changed application.</summary>
    public enum OnlineChangeOption
    {
    }
}
