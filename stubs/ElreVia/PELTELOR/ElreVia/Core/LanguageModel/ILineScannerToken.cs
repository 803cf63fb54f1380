// Stand-in of the host (IDE core) type ILineScannerToken: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A token of a line found by the line scanner.</summary>
    public interface ILineScannerToken
    {
        TokenType Type { get; }

        int LineOffset { get; }

        int Length { get; }
    }
}
