// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.IEC61131: a plain replacement so the parts compile; not the real host.
namespace PELTELOR.ElreVia.Core.IEC61131
{
    /// <summary>
    /// Part 247 names this namespace in a using directive but uses none of its types, so the stand-in
    /// declares the namespace only.
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
