// Stand-in of the host (IDE core) type IOperatorExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An operator applied to its operands (e.g. a + b, NOT x).</summary>
    public interface IOperatorExpression : IExpression
    {
        Operator Code { get; }

        IExpression[] Operands { get; }
    }
}
