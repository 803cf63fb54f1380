// Stand-in of the host (IDE core) type OnlineX509Operation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The certificate operations a controller runs.</summary>
    public enum OnlineX509Operation
    {
        CREATE_SELF_SIGNED,
    }
}
