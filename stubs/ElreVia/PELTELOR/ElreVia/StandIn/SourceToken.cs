// Stand-in of the host (IDE core): a token of structured text as the stand-in precompiler reads it; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A token of structured text (white space left out): where it is, its text and its kind.</summary>
    internal struct SourceToken
    {
        public int Offset;
        public string Text;
        public TokenType Type;

        public bool IsComment
        {
            get { return Type == TokenType.Comment || Type == TokenType.DocComment || Type == TokenType.Pragma; }
        }

        public bool Is(string stText)
        {
            return string.Equals(Text, stText, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The tokens of the text, white space left out; comments and pragmas only when asked for.</summary>
        public static List<SourceToken> Read(string stText, bool bComments)
        {
            var tokens = new List<SourceToken>();
            int nOffset = 0;
            while (stText != null && nOffset < stText.Length)
            {
                StLexer.Lexeme lx = StLexer.Next(stText, nOffset, false);
                var token = new SourceToken { Offset = lx.Offset, Text = stText.Substring(lx.Offset, lx.Length), Type = lx.LineType };
                if (lx.LineType != TokenType.Whitespace && (bComments || !token.IsComment))
                    tokens.Add(token);
                nOffset += System.Math.Max(1, lx.Length);
            }
            return tokens;
        }
    }
}
