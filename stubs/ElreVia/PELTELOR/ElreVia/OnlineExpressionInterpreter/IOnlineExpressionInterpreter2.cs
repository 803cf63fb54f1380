// Stand-in of the host (IDE core) type IOnlineExpressionInterpreter2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Newer face of the interpreter: errors are returned instead of thrown, local variables come from a provider.</summary>
    public interface IOnlineExpressionInterpreter2 : IOnlineExpressionInterpreter
    {
        /// <summary>
        /// As Parse, but a failure is returned in <paramref name="ex"/>; variables that the provider
        /// (may be null) gives are monitored through it.
        /// </summary>
        IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex);
    }
}
