// Stand-in of the host (IDE core) type ITypeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A type used as an expression (the stand-in's parser makes none).</summary>
    public interface ITypeExpression : IExpression
    {
    }
}
