// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IdDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An identifier, read as a string.</summary>
    public class IdDefType : DefType
    {
        public IdDefType() : base("identifier") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            IMToken token = Next(args);
            val = null;
            if (token == null || token.TokenType != EMTokenType.Id)
                return Error(args, "identifier");
            args.Tokens.Consume();
            val = ((IMTokenId)token).Name;
            return true;
        }
    }
}
