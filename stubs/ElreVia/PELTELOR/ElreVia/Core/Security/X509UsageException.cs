// Stand-in of the host (IDE core) type X509UsageException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>A certificate may not be used for what it is asked for.</summary>
    public class X509UsageException : Exception
    {
        public X509UsageException(string stMessage)
            : base(stMessage)
        {
        }

        /// <summary>The use case whose certificate is missing or not usable (the constructor 067 calls, added for this build).</summary>
        public X509UsageException(X509UseCase useCase, string stMessage)
            : base(string.IsNullOrEmpty(stMessage) ? "No usable certificate for " + useCase + "." : stMessage)
        {
            UseCase = useCase;
        }

        public X509UseCase UseCase { get; }
    }
}
