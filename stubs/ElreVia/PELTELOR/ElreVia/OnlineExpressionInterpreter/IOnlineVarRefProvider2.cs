// Stand-in of the host (IDE core) type IOnlineVarRefProvider2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Newer face of the provider. Implemented by the callers of the interpreter.</summary>
    public interface IOnlineVarRefProvider2 : IOnlineVarRefProvider
    {
        /// <summary>The factory of the arguments that <see cref="GetVarRef"/> takes.</summary>
        IOnlineVarRefCreateArgumentsFactory GetFactory();

        /// <summary>The monitored variable the arguments describe, or null when the provider has none.</summary>
        IOnlineVarRef GetVarRef(IOnlineVarRefCreateArguments arguments);
    }
}
