// Stand-in of the host (IDE core) type SectionChecker: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Checks a section of a declaration (the same as SecCheck; the spelling of IDefSpecFactory2).</summary>
    public delegate bool SectionChecker(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull);
}
