// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type QIdDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A qualified identifier (a.b.c), read as a <see cref="DPath"/>.</summary>
    public class QIdDefType : DefType
    {
        public QIdDefType() : base("qualified identifier") { }

        protected override bool ParseValue(IParserArgs args, out object val)
        {
            List<string> components;
            val = ParseQId(args, out components) ? new DPath(components) : null;
            return val != null;
        }
    }
}
