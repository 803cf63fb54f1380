// Stand-in of the host (IDE core) type IOnlineVarRefCreateArgumentsFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Makes the arguments that describe a variable to a provider.</summary>
    public interface IOnlineVarRefCreateArgumentsFactory
    {
        IOnlineVarRefCreateArguments CreateInstance(string stExpression);
    }
}
