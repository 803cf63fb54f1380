// Stand-in of the host (IDE core) type IBaseExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>SUPER (the base function block).</summary>
    public interface IBaseExpression : IExpression
    {
    }
}
