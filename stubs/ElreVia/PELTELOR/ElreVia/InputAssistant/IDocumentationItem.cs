// Stand-in of the host (IDE core) type IDocumentationItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>A documented part of an input assistant item (e.g. an input or output of a POU).</summary>
    public interface IDocumentationItem
    {
    }
}
