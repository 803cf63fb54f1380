// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type InstancePathDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An instance path (a.b[1].c), read as an <see cref="InstanceAccess"/>.</summary>
    public class InstancePathDefType : DefType
    {
        public InstancePathDefType() : base("instance path") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            val = null;
            var components = new List<string>();
            while (true)
            {
                IMToken token = Next(args);
                if (token == null || token.TokenType != EMTokenType.Id)
                    return Error(args, "identifier");
                args.Tokens.Consume();
                var component = new StringBuilder(((IMTokenId)token).Name);
                if (IsOp(Next(args), "["))
                {
                    int nDepth = 0;
                    do
                    {
                        IMToken part = Next(args);
                        if (IsEnd(part))
                            return Error(args, "']'");
                        if (IsOp(part, "[")) nDepth++;
                        if (IsOp(part, "]")) nDepth--;
                        component.Append(part.ToString());
                        args.Tokens.Consume();
                    } while (nDepth > 0);
                }
                components.Add(component.ToString());
                if (!IsOp(Next(args), "."))
                    break;
                args.Tokens.Consume();
            }
            val = new InstanceAccess(components);
            return true;
        }
    }
}
