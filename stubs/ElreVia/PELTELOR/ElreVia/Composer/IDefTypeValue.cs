// Stand-in of the host's application composer (an IDE core plug-in) type IDefTypeValue: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A type of one of named values.</summary>
    public interface IDefTypeValue : IDefType
    {
        IEnumerable<string> Values { get; }
    }
}
