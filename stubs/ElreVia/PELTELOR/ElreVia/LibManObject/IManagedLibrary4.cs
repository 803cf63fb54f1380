// Stand-in of the host (IDE core) type IManagedLibrary4: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a repository, face 4: its signature check.</summary>
    public interface IManagedLibrary4 : IManagedLibrary3
    {
        /// <summary>Whether the library's signature checks out.</summary>
        bool IsVerified();

        /// <summary>The public key token of the library's signature (null when it is not signed).</summary>
        string PublicKeyToken();
    }
}
