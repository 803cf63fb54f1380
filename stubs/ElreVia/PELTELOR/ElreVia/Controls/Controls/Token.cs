// Stand-in of the host (IDE core) type Token: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// A token of one line of the text editor: its id (the token marker's colour class), where it
    /// starts in the line and how long it is; the tokens of a line are chained by Prev and Next.
    /// </summary>
    public class Token
    {
        /// <summary>Ids the editor itself uses; a token marker's own ids start above them.</summary>
        public const byte NULL = 0;
        public const byte WHITESPACE = 1;
        public const byte TAB = 2;
        /// <summary>Closes the tokens of a line (not kept as a token).</summary>
        public const byte END = 3;

        public Token(byte nId, int nOffset, int nLength)
        {
            Id = nId;
            Offset = nOffset;
            Length = nLength;
        }

        public byte Id { get; }

        /// <summary>Offset in the line.</summary>
        public int Offset { get; }

        public int Length { get; }

        public Token Prev { get; internal set; }

        public Token Next { get; internal set; }
    }
}
