// Stand-in of the host's application composer (an IDE core plug-in) type IDefSyn: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A definition as written.</summary>
    public interface IDefSyn : IEntrySyn
    {
        string Name { get; }

        ISourcePos Pos { get; }

        /// <summary>The tokens of the value.</summary>
        IList<IMToken> ValTokens { get; }
    }
}
