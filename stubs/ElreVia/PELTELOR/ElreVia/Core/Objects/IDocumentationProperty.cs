// Stand-in of the host (IDE core) type IDocumentationProperty: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The documentation of an object.</summary>
    public interface IDocumentationProperty : IObjectProperty
    {
        string Documentation { get; }
    }
}
