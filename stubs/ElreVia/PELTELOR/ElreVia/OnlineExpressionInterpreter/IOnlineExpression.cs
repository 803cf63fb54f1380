// Stand-in of the host (IDE core) type IOnlineExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>A parsed expression whose value follows the monitored values it is made of. Implemented by a part (182).</summary>
    public interface IOnlineExpression
    {
        /// <summary>The value of the expression over the current monitored values.</summary>
        object Value { get; }

        /// <summary>The monitoring state of the expression as a whole.</summary>
        VarRefState State { get; }

        /// <summary>The type class of <see cref="Value"/>.</summary>
        TypeClass ResultingType { get; }

        /// <summary>The compiled type the expression evaluates to.</summary>
        ICompiledType ResultingCompiledType { get; }

        /// <summary>Raised when a monitored value of the expression changes.</summary>
        event OnlineExpressionEventHandler Changed;

        void SuspendMonitoring();

        void ResumeMonitoring();

        /// <summary>Ends the monitoring of every variable of the expression.</summary>
        void Release();
    }
}
