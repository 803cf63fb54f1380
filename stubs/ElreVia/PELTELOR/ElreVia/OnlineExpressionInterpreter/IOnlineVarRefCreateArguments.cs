// Stand-in of the host (IDE core) type IOnlineVarRefCreateArguments: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Describes a variable to a provider; made by the provider's own factory, read by the provider.</summary>
    public interface IOnlineVarRefCreateArguments
    {
    }
}
