// Stand-in of the host (IDE core) type _IVariableDeclarationStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IVariableDeclarationStatement : _IStatement
    {
        IList<_IExpression> NameList { get; }
        _IExpression Initial { get; }
        IList<_IAssignmentExpression> InputAssigns { get; }
    }
}
