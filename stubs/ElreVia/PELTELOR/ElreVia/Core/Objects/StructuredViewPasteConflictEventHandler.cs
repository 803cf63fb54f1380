// Stand-in of the host (IDE core) type StructuredViewPasteConflictEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Told of a name conflict during a paste of a structured view.</summary>
    public delegate void StructuredViewPasteConflictEventHandler(object sender, StructuredViewPasteConflictEventArgs e);
}
