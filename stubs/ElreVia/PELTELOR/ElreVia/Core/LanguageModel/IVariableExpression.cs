// Stand-in of the host (IDE core) type IVariableExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An expression naming a variable.</summary>
    public interface IVariableExpression : IExpression
    {
    }
}
