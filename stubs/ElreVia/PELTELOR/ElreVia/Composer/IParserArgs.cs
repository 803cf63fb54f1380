// Stand-in of the host's application composer (an IDE core plug-in) type IParserArgs: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The input of a definition type's parse: the tokens and where messages go.</summary>
    public interface IParserArgs
    {
        IMTokenStream Tokens { get; }

        IList<IMsg> Messages { get; }

        /// <summary>The position in the project of the line and column of the tokens' text.</summary>
        ISourcePos CreateSourcePos(int nLine, int nColumn, int nLength);
    }
}
