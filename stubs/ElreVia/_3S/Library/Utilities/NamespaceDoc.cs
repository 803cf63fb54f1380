// Stand-in of the host (IDE core) namespace _3S.Library.Utilities: a plain replacement so the parts compile; not the real host.
namespace _3S.Library.Utilities
{
    /// <summary>
    /// The host's library utilities. Part 133 names this namespace in a using directive but uses none of
    /// its types, so the stand-in declares the namespace only.
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
