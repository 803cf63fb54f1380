// Stand-in of the host (IDE core) type _ISequenceStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ISequenceStatement : _IStatement
    {
        IList<_IStatement> _StatementList { get; }
        IList<_IStatement> StatementList { get; }
    }
}
