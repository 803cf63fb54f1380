// Written for this build: part of 004's own code that was not shipped (reading definition values token by token).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>Reads the tokens of a definition's value; a token that is not the one expected is reported in the args.</summary>
    internal static class PH
    {
        static IMToken Next(IParserArgs args)
        {
            return args.Tokens.HasToken ? args.Tokens.Peek() : null;
        }

        public static bool PeekOP(IParserArgs args, string stOp)
        {
            IMToken token = Next(args);
            return token != null && token.TokenType == EMTokenType.Op && ((IMTokenOp)token).Operator == stOp;
        }

        /// <summary>Reads the operator; false (and an error) when the next token is another.</summary>
        public static bool ParseOP(IParserArgs args, string stOp)
        {
            if (!PeekOP(args, stOp))
                return Error(args, "'" + stOp + "'");
            args.Tokens.Consume();
            return true;
        }

        /// <summary>Reads the end of the value; false (and an error) when more follows.</summary>
        public static bool ParseEOI(IParserArgs args)
        {
            IMToken token = Next(args);
            if (token != null && token.TokenType != EMTokenType.EOI)
                return Error(args, "end of the value");
            if (token != null)
                args.Tokens.Consume();
            return true;
        }

        /// <summary>Reads an identifier; null (and an error) when the next token is none.</summary>
        public static string ParseId(IParserArgs args)
        {
            IMToken token = Next(args);
            if (token == null || token.TokenType != EMTokenType.Id)
            {
                Error(args, "identifier");
                return null;
            }
            args.Tokens.Consume();
            return ((IMTokenId)token).Name;
        }

        static bool Error(IParserArgs args, string stExpected)
        {
            IMToken token = Next(args);
            ISourcePos pos = token == null ? args.CreateSourcePos(args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0)
                : args.CreateSourcePos(token.Pos.Line, token.Pos.Column, token.Pos.Length);
            string stFound = token == null || token.TokenType == EMTokenType.EOI ? "the end of the value" : "'" + token + "'";
            args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(MSEStrings.Err_Prs_UnexpectedTok_2, stExpected, stFound), pos));
            return false;
        }
    }
}
