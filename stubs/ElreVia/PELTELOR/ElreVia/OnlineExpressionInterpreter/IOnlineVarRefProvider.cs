// Stand-in of the host (IDE core) type IOnlineVarRefProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Gives monitored variables that the online application does not hold itself (e.g. local
    /// variables of graphical POUs). Implemented by the callers of the interpreter.
    /// </summary>
    public interface IOnlineVarRefProvider
    {
    }
}
