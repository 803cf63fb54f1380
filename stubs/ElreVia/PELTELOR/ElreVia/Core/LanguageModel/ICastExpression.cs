// Stand-in of the host (IDE core) type ICastExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A cast of an expression to a type (the stand-in's parser makes none).</summary>
    public interface ICastExpression : IExpression
    {
    }
}
