// Stand-in of the host (IDE core): a name, with the precompiled signature and variable it stands for (-1 when none) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A name, with the precompiled signature and variable it stands for (-1 when none).</summary>
    internal class StVariableExpression : StExpression, _IVariableExpression, IVariableExpression
    {
        public StVariableExpression(StSource source, int nOffset, int nLength, string pName, int pPrecompileSignatureId, int pPrecompileVariableId)
            : base(source, nOffset, nLength)
        {
            Name = pName;
            PrecompileSignatureId = pPrecompileSignatureId;
            PrecompileVariableId = pPrecompileVariableId;
        }

        public string Name { get; }

        public int PrecompileSignatureId { get; }

        public int PrecompileVariableId { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IVariableExpression)this);
        }
    

        int IVariableExpression.SignatureId
        {
            get { return PrecompileSignatureId; }
        }

        /// <summary>The precompiled variable the name was resolved to (the scope is not needed: the reader resolved it), or null.</summary>
        IVariable IVariableExpression.GetVariable(IScope scope)
        {
            var languageModelMgr = Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() as LanguageModelManager;
            PreCompileContext context = languageModelMgr == null ? null : languageModelMgr.PrecompiledContext;
            PrecompileSignature signature = context == null ? null : context.FindSignatureById(PrecompileSignatureId);
            return signature == null ? null : System.Linq.Enumerable.FirstOrDefault(signature.Variables, v => v.PrecompileId == PrecompileVariableId);
        }
    }
}
