// Stand-in of the host (IDE core) type _IMultipleIndexInitialization: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IMultipleIndexInitialization : _IExpression
    {
        _IExpression _Number { get; }
        _IExpression _Value { get; }
    }
}
