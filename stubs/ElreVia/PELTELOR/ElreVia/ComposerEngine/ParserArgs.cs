// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ParserArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The input of a definition type's parse: the value's tokens (ended by the end of input), its messages.</summary>
    public class ParserArgs : IParserArgs
    {
        readonly int _nProjectHandle;
        readonly Guid _objectGuid;

        public ParserArgs(IList<MToken> tokens, IList<IMsg> messages, int nProjectHandle, Guid objectGuid)
        {
            Tokens = new MTokenStream(tokens);
            Messages = messages;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public IMTokenStream Tokens { get; }

        public IList<IMsg> Messages { get; }

        public ISourcePos CreateSourcePos(int nLine, int nColumn, int nLength)
        {
            return new SourcePos(_nProjectHandle, _objectGuid, nLine, (short)nColumn, (short)nLength);
        }
    }
}
