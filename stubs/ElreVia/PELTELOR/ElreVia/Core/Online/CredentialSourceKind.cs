// Stand-in of the host (IDE core) type CredentialSourceKind: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The sources the online layer may ask for login credentials (bits).</summary>
    [Flags]
    public enum CredentialSourceKind
    {
        /// <summary>No other source.</summary>
        None = 0,
        // Added for this build (247's login fallback options): the project's user management, asking the user.
        ProjectUserManagement = 0x1,
        Interactive = 0x2,
    }
}
