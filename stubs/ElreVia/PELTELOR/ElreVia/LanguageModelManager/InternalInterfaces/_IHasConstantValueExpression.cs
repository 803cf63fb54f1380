// Stand-in of the host (IDE core) type _IHasConstantValueExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IHasConstantValueExpression : _IExpression
    {
        Operator _OpComparison { get; }
        _IExpression _Constant { get; }
        _IExpression _ConstantValue { get; }
    }
}
