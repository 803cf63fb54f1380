// Stand-in of the host (IDE core) type _ICallExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ICallExpression : _IExpression
    {
        _IExpression _Callee { get; }
        _IExpression _Condition { get; }
        ICompiledType ExpectedType { get; }
        IList<_IExpression> ParamExpressions { get; }
        IList<_IExpression> Inputs { get; }
        IList<_IExpression> Outputs { get; }
        IList<_IExpression> OutputExpressions { get; }
        IList<_IAssignmentExpression> EmptyAssigns { get; }
        IList<_IAssignmentExpression> _InputAssigns { get; }
        IList<_IAssignmentExpression> _OutputAssigns { get; }
    }
}
