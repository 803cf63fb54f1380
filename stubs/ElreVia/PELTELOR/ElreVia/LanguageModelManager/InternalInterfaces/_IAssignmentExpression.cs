// Stand-in of the host (IDE core) type _IAssignmentExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IAssignmentExpression : _IExpression
    {
        AssignmentKind KindOf { get; }
        _IExpression _LValue { get; }
        _IExpression _RValue { get; }
    }
}
