// Stand-in of the host (IDE core) type ISTImplementationObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STObject
{
    /// <summary>A structured-text implementation, held as text. (Members are added as parts need them.)</summary>
    public interface ISTImplementationObject : PELTELOR.ElreVia.ImplementationObject.IImplementationObject
    {
        ITextDocument TextDocument { get; }
    }
}
