// Stand-in of the host (IDE core) type IOnlineVarRefProvider3: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Newer face of the provider. Implemented by the callers of the interpreter.</summary>
    public interface IOnlineVarRefProvider3 : IOnlineVarRefProvider2
    {
        /// <summary>Whether calls (other than of standard library functions) are monitored as a whole through the provider.</summary>
        bool GenerateVarRefForCall { get; }

        /// <summary>The key under which the monitored value of the expression is kept (equal keys: one watch).</summary>
        object GetKeyOfExpression(IExpression expression);
    }
}
