// Stand-in of the host (IDE core) type IAssignmentExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An assignment (e.g. a member of a structure initialisation).</summary>
    public interface IAssignmentExpression : IExpression
    {
        /// <summary>The assigned value (of a call input: the actual argument).</summary>
        IExpression RValue { get; }

        /// <summary>The left side (the name 202 uses).</summary>
        IExpression LValue { get; }
    }
}
