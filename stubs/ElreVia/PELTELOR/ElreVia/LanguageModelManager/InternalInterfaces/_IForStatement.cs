// Stand-in of the host (IDE core) type _IForStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IForStatement : _IStatement
    {
        _IExpression _CounterStart { get; }
        _IExpression _UpperBound { get; }
        _IExpression _By { get; }
        IExpression By { get; }
        _IExpression _Counter { get; }
        _IExpression _Condition { get; }
        _IStatement _Controlled { get; }
    }
}
