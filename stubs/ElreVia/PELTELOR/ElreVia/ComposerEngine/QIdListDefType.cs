// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type QIdListDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A list of qualified identifiers in brackets ([a.b, c]), read as a list of strings.</summary>
    public class QIdListDefType : DefType
    {
        public QIdListDefType() : base("list of qualified identifiers") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            val = null;
            var list = new List<string>();
            if (!IsOp(Next(args), "["))
                return Error(args, "'['");
            args.Tokens.Consume();
            while (!IsOp(Next(args), "]"))
            {
                if (list.Count > 0)
                {
                    if (!IsOp(Next(args), ","))
                        return Error(args, "',' or ']'");
                    args.Tokens.Consume();
                }
                List<string> components;
                if (!ParseQId(args, out components))
                    return false;
                list.Add(string.Join(".", components));
            }
            args.Tokens.Consume();
            val = list;
            return true;
        }
    }
}
