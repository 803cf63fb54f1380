// Stand-in of the host (IDE core) type IVariableVisitor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableVisitor
    {
        /// <summary>Called for each variable expression met while walking an expression, with its access and scope.</summary>
        void visit(IVariableExpression variableExpr, AccessFlag access, IPrecompileScope5 scope);
    }
}
