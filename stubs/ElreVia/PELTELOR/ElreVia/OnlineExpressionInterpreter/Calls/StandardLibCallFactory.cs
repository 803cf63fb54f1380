// Stand-in of the host (IDE core) type StandardLibCallFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    /// <summary>Knows the calls of standard library functions that can be evaluated online (the string functions).</summary>
    public sealed class StandardLibCallFactory
    {
        static readonly StandardLibCallFactory s_instance = new StandardLibCallFactory();

        StandardLibCallFactory()
        {
        }

        public static StandardLibCallFactory Instance
        {
            get { return s_instance; }
        }

        /// <summary>Whether the call calls a string function of the standard library (by name, in any case).</summary>
        public bool IsStandardLibCall(ICallExpression call)
        {
            return call != null && call.Callee != null
                && CallExpression.StringFunctions.Contains(call.Callee.ToString(), StringComparer.OrdinalIgnoreCase);
        }
    }
}
