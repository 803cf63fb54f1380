// Stand-in of the host (IDE core) type IHasConstantValueExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The expression __ISCONSTANTVALUE(...) of a pragma condition.</summary>
    public interface IHasConstantValueExpression : IExpression
    {
    }
}
