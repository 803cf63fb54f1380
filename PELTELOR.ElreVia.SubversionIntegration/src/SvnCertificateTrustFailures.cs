// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [Flags]
    public enum SvnCertificateTrustFailures
    {
        None = 0,
        CertificateNotValidYet = 1,
        CertificateExpired = 2,
        CommonNameMismatch = 4,
        UnknownCertificateAuthority = 8,
        UnknownSslProviderFailure = 0x40000000,
    }
}
