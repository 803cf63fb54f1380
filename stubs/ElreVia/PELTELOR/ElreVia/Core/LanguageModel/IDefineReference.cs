// Stand-in of the host (IDE core) type IDefineReference: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A reference to a define.</summary>
    public interface IDefineReference : IExpression
    {
    }
}
