// Stand-in of the host (IDE core) type ICompilerVersionExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compiler version in a pragma condition (the stand-in's parser makes none).</summary>
    public interface ICompilerVersionExpression : IExpression
    {
    }
}
