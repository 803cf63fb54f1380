// Stand-in of the host (IDE core) type IVariableExpression2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableExpression2 : IVariableExpression
    {
        /// <summary>The variable the expression names, seen from the precompiled scope (null if none).</summary>
        IVariable GetVariable(IPrecompileScope5 scope);

        /// <summary>The signature the expression names (e.g. a program or GVL), seen from the precompiled scope (null if none).</summary>
        ISignature GetSignature(IPrecompileScope5 scope);
    }
}
