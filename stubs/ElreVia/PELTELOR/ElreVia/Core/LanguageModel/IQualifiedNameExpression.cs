// Stand-in of the host (IDE core) type IQualifiedNameExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A name qualified with a namespace (the stand-in's parser makes none).</summary>
    public interface IQualifiedNameExpression : IExpression
    {
    }
}
