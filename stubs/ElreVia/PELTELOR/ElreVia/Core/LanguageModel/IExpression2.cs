// Stand-in of the host (IDE core) type IExpression2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression2 : IExpression
    {
        /// <summary>The constant value of the expression in the scope (null when it is none).</summary>
        ILiteralValue Literal(IPrecompileScope scope);
    }
}
