// Stand-in of the host (IDE core) type CredentialsType: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The kinds of credentials a request accepts (bits).</summary>
    [Flags]
    public enum CredentialsType
    {
        Device = 1,
        // Added for this build (247): a user name and password.
        Basic = 2
    }
}
