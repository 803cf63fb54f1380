// Stand-in of the host (IDE core) type IArrayDimension: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>One dimension of an array type: its lower and upper border.</summary>
    public interface IArrayDimension
    {
        IExpression LowerBorder { get; }

        IExpression UpperBorder { get; }
    }
}
