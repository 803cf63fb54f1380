// Stand-in of the host (IDE core) type OnlineExpressionEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Handles a change of an online expression.</summary>
    public delegate void OnlineExpressionEventHandler(IOnlineExpression expression);
}
