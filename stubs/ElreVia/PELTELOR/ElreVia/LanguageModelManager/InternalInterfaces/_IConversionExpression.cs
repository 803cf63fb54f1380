// Stand-in of the host (IDE core) type _IConversionExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IConversionExpression : _IExpression
    {
        TypeClass From { get; }
        TypeClass To { get; }
        _IExpression _Exp { get; }
    }
}
