// Stand-in of the host (IDE core) type _IIndexAccessExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IIndexAccessExpression : _IExpression
    {
        _IExpression _Var { get; }
        IList<_IExpression> _Accesses { get; }
        int NumAccesses { get; }
        _IExpression GetAccess(int nIndex);
    }
}
