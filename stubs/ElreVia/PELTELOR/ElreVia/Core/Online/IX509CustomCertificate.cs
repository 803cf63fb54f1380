// Stand-in of the host (IDE core) type IX509CustomCertificate: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A certificate read from a controller: it knows the controller's thumbprint of it.</summary>
    public interface IX509CustomCertificate
    {
        byte[] AccessPlcThumbprint();
    }
}
