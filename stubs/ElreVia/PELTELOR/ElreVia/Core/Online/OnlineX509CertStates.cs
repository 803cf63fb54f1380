// Stand-in of the host (IDE core) type OnlineX509CertStates: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The state of a certificate operation on a controller.</summary>
    public enum OnlineX509CertStates
    {
        CERT_OK = 0,
        CERT_UPLOADING = 1,
        CERT_FAILED = 2,
    }
}
