// Stand-in of the host (IDE core) type ISequenceStatement3: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the sequence of statements.</summary>
    public interface ISequenceStatement3 : ISequenceStatement
    {
        IList<IStatement> StatementList { get; }
    }
}
