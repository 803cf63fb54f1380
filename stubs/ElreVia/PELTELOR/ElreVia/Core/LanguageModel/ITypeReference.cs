// Stand-in of the host (IDE core) type ITypeReference: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A reference to a type.</summary>
    public interface ITypeReference : IExpression
    {
    }
}
