// Stand-in of the host (IDE core) type _IOperatorExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IOperatorExpression : _IExpression
    {
        Operator Code { get; }
        IList<_IExpression> _OperandsList { get; }
    }
}
