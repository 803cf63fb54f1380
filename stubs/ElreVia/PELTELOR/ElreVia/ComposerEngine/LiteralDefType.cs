// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type LiteralDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A literal (with a sign in front of a number), read as its text as written.</summary>
    public class LiteralDefType : DefType
    {
        public LiteralDefType() : base("literal") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            val = null;
            string stSign = "";
            if (IsOp(Next(args), "-") || IsOp(Next(args), "+"))
            {
                stSign = Next(args).ToString();
                args.Tokens.Consume();
            }
            IMToken token = Next(args);
            if (token == null || token.TokenType != EMTokenType.Lit || (stSign.Length > 0 && !(((IMTokenLit)token).Value is long || ((IMTokenLit)token).Value is ulong || ((IMTokenLit)token).Value is double)))
                return Error(args, "literal");
            args.Tokens.Consume();
            val = stSign + ((IMTokenLit)token).LitValue;
            return true;
        }
    }
}
