// Stand-in of the host (IDE core) type INullExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An empty (null) expression, e.g. an omitted operand (the stand-in's parser makes none).</summary>
    public interface INullExpression : IExpression
    {
    }
}
