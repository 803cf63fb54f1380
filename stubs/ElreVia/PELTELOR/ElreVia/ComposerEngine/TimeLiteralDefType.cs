// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type TimeLiteralDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A TIME literal (T#5s), read as its duration (a TimeSpan).</summary>
    public class TimeLiteralDefType : DefType
    {
        public TimeLiteralDefType() : base("time literal") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            IMToken token = Next(args);
            val = null;
            if (token == null || token.TokenType != EMTokenType.Lit || ((IMTokenLit)token).Class != TypeClass.Time)
                return Error(args, "time literal");
            args.Tokens.Consume();
            try
            {
                val = new StandIn.ConverterFromIEC().GetDuration(((IMTokenLit)token).LitValue);
            }
            catch (FormatException)
            {
                return Error(args, "time literal");
            }
            return true;
        }
    }
}
