// Stand-in of the host's application composer (an IDE core plug-in) type SecCheck: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Checks a section of a declaration: <paramref name="mdcl"/> and <paramref name="sec"/> as written,
    /// <paramref name="mdclFull"/> and <paramref name="secFull"/> with what they import; messages go to the args.
    /// </summary>
    public delegate bool SecCheck(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull);
}
