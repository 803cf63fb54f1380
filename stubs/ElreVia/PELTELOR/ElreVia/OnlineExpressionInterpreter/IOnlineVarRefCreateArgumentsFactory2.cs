// Stand-in of the host (IDE core) type IOnlineVarRefCreateArgumentsFactory2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Newer face of the factory: takes the parsed expression.</summary>
    public interface IOnlineVarRefCreateArgumentsFactory2 : IOnlineVarRefCreateArgumentsFactory
    {
        IOnlineVarRefCreateArguments CreateInstance(IExpression expression);
    }
}
