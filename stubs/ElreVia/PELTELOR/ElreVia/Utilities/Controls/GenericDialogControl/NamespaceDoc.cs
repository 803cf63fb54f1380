// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Utilities.Controls.GenericDialogControl: a plain replacement so the parts compile; not the real host.
namespace PELTELOR.ElreVia.Utilities.Controls.GenericDialogControl
{
    /// <summary>
    /// Part 259 names this namespace in a using directive but uses none of its types, so the stand-in
    /// declares the namespace only.
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
