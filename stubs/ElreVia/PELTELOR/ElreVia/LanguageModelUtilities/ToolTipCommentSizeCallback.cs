// Stand-in of the host (IDE core) type ToolTipCommentSizeCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The most characters of a comment that a tool tip shows.</summary>
    public delegate int ToolTipCommentSizeCallback();
}
