// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.Events: a plain replacement so the parts compile; not the real host.
namespace PELTELOR.ElreVia.Core.Events
{
    /// <summary>
    /// The host's event types. Part 033 names this namespace in using directives but uses none of its
    /// types, so the stand-in declares the namespace only.
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
