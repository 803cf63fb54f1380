// Stand-in of the host (IDE core) type TextStyles: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Indices into the syntax styles of the text editor control, by the kind of token a token marker reports
    /// (the numbers are the token kinds the CNC editor's scanner gives, so that its tokens find their style).</summary>
    public enum TextStyles
    {
        Integer = 10,
        Real = 11,
        Keyword = 12,
        KeywordOperator = 13,
        Operator = 14,
        Identifier = 15,
        Comment = 17,
        StandardString = 19,
        SyntaxError = 100,
        StilistError = 101
    }
}
