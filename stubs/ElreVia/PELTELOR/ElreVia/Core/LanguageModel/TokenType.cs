// Stand-in of the host (IDE core) type TokenType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The kind of a token of the structured text scanner.</summary>
    public enum TokenType
    {
        /// <summary>The end of the text.</summary>
        Eof
    }
}
