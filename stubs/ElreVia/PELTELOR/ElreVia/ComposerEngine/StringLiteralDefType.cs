// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type StringLiteralDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A string literal, read as its content.</summary>
    public class StringLiteralDefType : DefType
    {
        public StringLiteralDefType() : base("string literal") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            IMToken token = Next(args);
            val = null;
            if (token == null || token.TokenType != EMTokenType.Lit || !(((IMTokenLit)token).Class == TypeClass.String || ((IMTokenLit)token).Class == TypeClass.WString))
                return Error(args, "string literal");
            args.Tokens.Consume();
            val = ((IMTokenLit)token).Value;
            return true;
        }
    }
}
