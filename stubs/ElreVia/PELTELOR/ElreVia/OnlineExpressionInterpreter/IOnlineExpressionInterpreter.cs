// Stand-in of the host (IDE core) type IOnlineExpressionInterpreter: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Parses structured text expressions in the context of an online application, for evaluation
    /// against the values monitored on the controller. Implemented by a part (182, a system instance).
    /// </summary>
    public interface IOnlineExpressionInterpreter
    {
        /// <summary>The expression in the context of the instance path (throws <see cref="OnlineExpressionException"/>).</summary>
        IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression);

        /// <summary>The expression in the context of the instance path, evaluating to the result type (throws <see cref="OnlineExpressionException"/>).</summary>
        IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType);
    }
}
