// Stand-in of the host (IDE core) type IPreCompileUtilities7: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities7
    {
        /// <summary>The signature an alias type stands for, looked up in the scope.</summary>
        ISignature ResolveAlias(ISignature signature, IPrecompileScope6 scope);

        /// <summary>Whether evaluating the expression may change something (calls, assignments).</summary>
        bool ExpressionHasSideEffects(IExpression expression, ISignature signature, IPreCompileContext9 context);

        /// <summary>The expression prefixed with the path of the active application.</summary>
        string AddDeviceApplicationPrefix(string stExpression);
    }
}
