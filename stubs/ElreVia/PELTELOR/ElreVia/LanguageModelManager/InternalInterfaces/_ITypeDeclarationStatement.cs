// Stand-in of the host (IDE core) type _ITypeDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ITypeDeclarationStatement : _IStatement
    {
        _IStatement Declarations { get; }
        _IExpression Initial { get; }
        _IExpression Extends { get; }
    }
}
