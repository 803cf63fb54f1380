// Stand-in of the host's application composer (an IDE core plug-in) type IDefTypeFlag: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A type of flags (names joined by |).</summary>
    public interface IDefTypeFlag : IDefType
    {
        IEnumerable<string> Flags { get; }
    }
}
