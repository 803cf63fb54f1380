// Stand-in of the host (IDE core) type IExpression3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Third version of an expression: the variable it names.</summary>
    public interface IExpression3 : IExpression
    {
        IVariable GetVariable(IScope scope);
    }
}
