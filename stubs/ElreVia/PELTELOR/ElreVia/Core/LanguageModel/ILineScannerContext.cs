// Stand-in of the host (IDE core) type ILineScannerContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What a line scan hands on to the next line: the kind of a token still open at the end of the line (Undefined when none).</summary>
    public interface ILineScannerContext
    {
        TokenType IncompleteTokenType { get; }
    }
}
