// Stand-in of the host (IDE core) type IOnlineExpression2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Newer face of an online expression. (Members are added as parts need them.)</summary>
    public interface IOnlineExpression2 : IOnlineExpression
    {
    }
}
