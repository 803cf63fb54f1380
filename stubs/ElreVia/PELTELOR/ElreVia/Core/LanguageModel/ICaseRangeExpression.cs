// Stand-in of the host (IDE core) type ICaseRangeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A range of a case label (e.g. 1..5).</summary>
    public interface ICaseRangeExpression : IExpression
    {
        IExpression Low { get; }

        IExpression High { get; }
    }
}
