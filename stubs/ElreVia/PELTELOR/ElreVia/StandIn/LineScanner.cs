// Stand-in of the host (IDE core) type LineScanner: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The line scanner of the stand-in host: the tokens of one line of structured text (for
    /// colouring), with a block comment that is still open at the end of a line carried to the next.
    /// </summary>
    [TypeGuid("{8E3106BE-2809-4180-9C92-A751D0AB7914}")]
    public class LineScanner : ILineScanner
    {
        class Context : ILineScannerContext
        {
            public Context(TokenType incompleteTokenType)
            {
                IncompleteTokenType = incompleteTokenType;
            }

            public TokenType IncompleteTokenType { get; }

            public override bool Equals(object obj)
            {
                Context other = obj as Context;
                return other != null && other.IncompleteTokenType == IncompleteTokenType;
            }

            public override int GetHashCode()
            {
                return IncompleteTokenType.GetHashCode();
            }
        }

        class LineToken : ILineScannerToken
        {
            public LineToken(TokenType type, int nLineOffset, int nLength)
            {
                Type = type;
                LineOffset = nLineOffset;
                Length = nLength;
            }

            public TokenType Type { get; }

            public int LineOffset { get; }

            public int Length { get; }
        }

        public ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext previousContext, bool bIncludeWhitespace, out ILineScannerToken[] tokens)
        {
            List<ILineScannerToken> list = new List<ILineScannerToken>();
            bool bInComment = previousContext != null && previousContext.IncompleteTokenType == TokenType.Comment;
            TokenType incomplete = TokenType.Undefined;
            int nOffset = 0;
            stLine = stLine ?? string.Empty;
            while (nOffset < stLine.Length)
            {
                StLexer.Lexeme lexeme = StLexer.Next(stLine, nOffset, bInComment);
                bInComment = false;
                if (lexeme.Incomplete)
                    incomplete = TokenType.Comment;
                if (lexeme.LineType != TokenType.Whitespace || bIncludeWhitespace)
                    list.Add(new LineToken(lexeme.LineType, lexeme.Offset, lexeme.Length));
                nOffset += Math.Max(1, lexeme.Length);
            }
            if (bInComment)
                incomplete = TokenType.Comment;
            tokens = list.ToArray();
            return new Context(incomplete);
        }
    }
}
