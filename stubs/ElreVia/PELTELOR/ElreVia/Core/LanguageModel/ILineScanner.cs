// Stand-in of the host (IDE core) type ILineScanner: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Scans a text line by line (for colouring); a token that spans lines (e.g. a block comment) is carried over by the context.</summary>
    public interface ILineScanner
    {
        ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext previousContext, bool bIncludeWhitespace, out ILineScannerToken[] tokens);
    }
}
