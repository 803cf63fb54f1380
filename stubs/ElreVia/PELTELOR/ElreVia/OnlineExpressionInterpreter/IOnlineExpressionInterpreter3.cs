// Stand-in of the host (IDE core) type IOnlineExpressionInterpreter3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>Newer face of the interpreter. (Members are added as parts need them.)</summary>
    public interface IOnlineExpressionInterpreter3 : IOnlineExpressionInterpreter2
    {
    }
}
