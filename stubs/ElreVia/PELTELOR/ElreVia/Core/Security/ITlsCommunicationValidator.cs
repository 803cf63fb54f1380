// Stand-in of the host (IDE core) type ITlsCommunicationValidator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>Checks the certificate of a device's TLS communication.</summary>
    public interface ITlsCommunicationValidator
    {
    }
}
