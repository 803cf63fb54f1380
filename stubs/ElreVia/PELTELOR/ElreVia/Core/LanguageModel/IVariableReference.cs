// Stand-in of the host (IDE core) type IVariableReference: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A reference to a variable.</summary>
    public interface IVariableReference : IExpression
    {
    }
}
