// Stand-in of the host (IDE core) type INewExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The __NEW operator of an expression (the stand-in's parser makes none).</summary>
    public interface INewExpression : IExpression
    {
    }
}
