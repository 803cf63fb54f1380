// Stand-in of the host (IDE core) type IToken: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A token of the structured text scanner.</summary>
    public interface IToken
    {
        TokenType Type { get; }

        /// <summary>Where the token starts in the text.</summary>
        int Offset { get; }

        /// <summary>Where the token starts in the scanned text.</summary>
        int SourceOffset { get; }

        int Length { get; }

        /// <summary>The offset of the token in the scanned text (as Offset).</summary>
        int PositionOffset { get; }
    }
}
