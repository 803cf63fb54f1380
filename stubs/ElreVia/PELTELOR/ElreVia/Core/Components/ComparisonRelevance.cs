// Stand-in of the host (IDE core) type ComparisonRelevance: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>What a member of an object stands for when objects are compared (which "ignore" switch leaves it out).</summary>
    public enum ComparisonRelevance
    {
        TextRelevant,
        PropertyRelevant,
        CommentRelevant,
        WhitespaceRelevant
    }
}
