// Stand-in of the host (IDE core) type OnlineX509TrustLevel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The certificate stores of a controller.</summary>
    public enum OnlineX509TrustLevel
    {
        CERT_TRUST_PERSONAL,
        Active,
        Claimed,
    }
}
