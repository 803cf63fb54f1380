// Stand-in of the host (IDE core) type ITlsCommunicationValidator3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>A TLS communication validator that also asks registered interceptors.</summary>
    public interface ITlsCommunicationValidator3 : ITlsCommunicationValidator
    {
        void RegisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor);

        void UnregisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor);
    }
}
