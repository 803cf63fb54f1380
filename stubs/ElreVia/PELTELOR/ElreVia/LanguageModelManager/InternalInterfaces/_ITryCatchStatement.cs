// Stand-in of the host (IDE core) type _ITryCatchStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ITryCatchStatement : _IStatement
    {
        _IStatement _Try { get; }
        _IStatement _Catch { get; }
        _IExpression _Exception { get; }
        _IStatement _Finally { get; }
        /// <summary>Hands the parts of the statement (try, exception, catch, finally) to the visitor.</summary>
        void DefaultTraverse(IExprementVisitor visitor);
    }
}
