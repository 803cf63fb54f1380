// Stand-in of the host (IDE core) type _IIfStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IIfStatement : _IStatement
    {
        _IExpression _Condition { get; }
        _IStatement _IfThen { get; }
        IList<_IElseIf> _ElseIf { get; }
        _IStatement _IfElse { get; }
    }
}
