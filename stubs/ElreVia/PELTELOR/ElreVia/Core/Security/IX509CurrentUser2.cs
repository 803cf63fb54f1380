// Stand-in of the host (IDE core) type IX509CurrentUser2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The logged-in user's X.509 settings.</summary>
    public interface IX509CurrentUser2
    {
        /// <summary>The thumbprint of the user's signing certificate (empty: none).</summary>
        string SignatureThumbprint { get; }
    }
}
