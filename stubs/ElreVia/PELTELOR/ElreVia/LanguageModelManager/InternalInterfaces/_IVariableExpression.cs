// Stand-in of the host (IDE core) type _IVariableExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IVariableExpression : _IExpression
    {
        string Name { get; }
        /// <summary>The precompiled signature and variable the name stands for (-1 when it names none).</summary>
        int PrecompileSignatureId { get; }
        int PrecompileVariableId { get; }
    }
}
