// Stand-in half of the host's CFC editor plug-in (type ICFCViewModel): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.CFCEditor.GfxEd
{
    /// <summary>The model that the graphical CFC view shows.</summary>
    internal interface ICFCViewModel
    {
    }
}
