// Stand-in of the host (IDE core) type StructuredViewPasteSkipEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Told of an object a paste of a structured view skipped.</summary>
    public delegate void StructuredViewPasteSkipEventHandler(object sender, StructuredViewPasteSkipEventArgs e);
}
