// Stand-in of the host (IDE core) type _IPragmaIfStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IPragmaIfStatement : _IStatement
    {
        _IExpression Condition { get; }
        _IStatement IfThen { get; }
        IList<_IPragmaElseIf> ElseIf { get; }
        _IStatement IfElse { get; }
    }
}
