// Stand-in of the host (IDE core) type IPreCompileUtilities6: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Helpers over the precompiled model, sixth version.</summary>
    public interface IPreCompileUtilities6 : IPreCompileUtilities5
    {
        /// <summary>Hands each variable the expression uses to the visitor, with its access and the scope of the signature (in the context).</summary>
        void VisitAllVariables(IVariableVisitor visitor, ISignature4 signature, IPreCompileContext9 context, IExpression expression);

        /// <summary>The type an alias type stands for, or null if it does not resolve (273 calls it).</summary>
        IType ResolveAliasType(IEvaluationContext context, IType type);

        /// <summary>Walks the statement or expression and calls the visitor's visit of each node it reaches (see <see cref="IExprementVisitorNoTraversion"/>).</summary>
        void DoStandardTreeTraversal(IExprementVisitorNoTraversion visitor, ISignature4 signature, IPreCompileContext9 context, IExprement exprement);
    }
}
