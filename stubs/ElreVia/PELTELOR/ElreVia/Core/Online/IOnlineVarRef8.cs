// Stand-in of the host (IDE core) type IOnlineVarRef8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef8 : IOnlineVarRef5
    {

        /// <summary>The expression as shown (e.g. without the application prefix).</summary>
        string DisplayExpression { get; set; }
    }
}
