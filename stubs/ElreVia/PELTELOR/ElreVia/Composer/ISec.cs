// Stand-in of the host's application composer (an IDE core plug-in) type ISec: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A section of a module declaration: <c>SEC name [: target] ... END_SEC</c>.</summary>
    public interface ISec : IEntry
    {
        ISecSyn SecSyn { get; }

        IEnumerable<IEntry> Entries { get; }
    }
}
