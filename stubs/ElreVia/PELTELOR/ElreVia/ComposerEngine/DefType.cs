// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type DefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The composer's types of definition values (<see cref="DefTypeFactory"/>): each reads the whole value from the
    /// tokens; what is left before the end of input is an error.
    /// </summary>
    public abstract class DefType : IDefType
    {
        protected DefType(string stDisplayName)
        {
            DisplayName = stDisplayName;
        }

        public string DisplayName { get; }

        public bool Parse(IParserArgs args, out object val)
        {
            if (ParseValue(args, out val) && ExpectEnd(args))
                return true;
            val = null;
            return false;
        }

        protected abstract bool ParseValue(IParserArgs args, out object val);

        protected static IMToken Next(IParserArgs args)
        {
            return args.Tokens.HasToken ? args.Tokens.Peek() : null;
        }

        protected static bool IsOp(IMToken token, string stOp)
        {
            return token != null && token.TokenType == EMTokenType.Op && ((IMTokenOp)token).Operator == stOp;
        }

        protected static bool IsEnd(IMToken token)
        {
            return token == null || token.TokenType == EMTokenType.EOI;
        }

        protected bool Error(IParserArgs args, string stExpected)
        {
            IMToken token = Next(args);
            string stFound = IsEnd(token) ? "the end of the value" : "'" + token + "'";
            ISourcePos pos = token == null ? args.CreateSourcePos(args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0)
                : args.CreateSourcePos(token.Pos.Line, token.Pos.Column, token.Pos.Length);
            args.Messages.Add(new Msg(ELogSeverity.Error, string.Format("{0} expected ({1}), found {2}", stExpected, DisplayName, stFound), pos));
            return false;
        }

        bool ExpectEnd(IParserArgs args)
        {
            if (!IsEnd(Next(args)))
                return Error(args, "end of the value");
            if (args.Tokens.HasToken)
                args.Tokens.Consume();
            return true;
        }

        /// <summary>Reads identifiers joined by dots.</summary>
        protected bool ParseQId(IParserArgs args, out List<string> components)
        {
            components = new List<string>();
            while (true)
            {
                IMToken token = Next(args);
                if (token == null || token.TokenType != EMTokenType.Id)
                    return Error(args, "identifier");
                components.Add(((IMTokenId)token).Name);
                args.Tokens.Consume();
                if (!IsOp(Next(args), "."))
                    return true;
                args.Tokens.Consume();
            }
        }
    }
}
