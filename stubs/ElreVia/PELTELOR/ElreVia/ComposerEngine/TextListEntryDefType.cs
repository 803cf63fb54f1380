// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type TextListEntryDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A text list entry ([namespace.]textlist.id), read as a <see cref="TextRef"/>.</summary>
    public class TextListEntryDefType : DefType
    {
        public TextListEntryDefType() : base("text list entry") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            val = null;
            List<string> components;
            if (!ParseQId(args, out components))
                return false;
            if (components.Count < 2)
                return Error(args, "textlist.id");
            int n = components.Count;
            val = new TextRef(string.Join(".", components.GetRange(0, n - 2)), components[n - 2], components[n - 1]);
            return true;
        }
    }
}
