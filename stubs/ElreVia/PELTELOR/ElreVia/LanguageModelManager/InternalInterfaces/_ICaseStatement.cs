// Stand-in of the host (IDE core) type _ICaseStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ICaseStatement : _IStatement
    {
        _IExpression _Switch { get; }
        IList<_ICase> _Cases { get; }
        _IStatement _Else { get; }
        IStatement Else { get; }
    }
}
