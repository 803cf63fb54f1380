// Stand-in of the host (IDE core) type _IXRefExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IXRefExpression : _IExpression
    {
        _IExpression XRef { get; }
        _IExpression XRefFrom { get; }
    }
}
