// Stand-in of the host (IDE core) type _IPOUDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IPOUDeclarationStatement : _IStatement
    {
        _IStatement Declarations { get; }
        IList<_IExpression> Implements { get; }
        IList<_IExpression> Extends { get; }
    }
}
