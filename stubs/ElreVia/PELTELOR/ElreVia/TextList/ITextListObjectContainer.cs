// Stand-in of the host (IDE core) type ITextListObjectContainer: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>An object that holds several text lists, each under its own name.</summary>
    public interface ITextListObjectContainer
    {
        IEnumerable<ITextListObjectImplementation> TextListObjectImplementations { get; }
    }
}
