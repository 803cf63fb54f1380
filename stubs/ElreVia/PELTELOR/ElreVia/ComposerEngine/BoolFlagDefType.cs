// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type BoolFlagDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>TRUE or FALSE, read as a bool.</summary>
    public class BoolFlagDefType : DefType
    {
        public BoolFlagDefType() : base("TRUE or FALSE") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            IMToken token = Next(args);
            val = null;
            if (token == null || token.TokenType != EMTokenType.Lit || ((IMTokenLit)token).Class != TypeClass.Bool)
                return Error(args, "TRUE or FALSE");
            args.Tokens.Consume();
            val = ((IMTokenLit)token).Value;
            return true;
        }
    }
}
